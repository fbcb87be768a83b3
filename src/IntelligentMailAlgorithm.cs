namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Tables of the Intelligent Mail barcode (USPS-B-3200): the bar-to-character mapping and the
	/// 5-of-13 and 2-of-13 character tables.
	/// </summary>
	internal static class IntelligentMailAlgorithm
	{
		/// <summary>
		/// For bars 1 to 65: the character (A-J as 0-9) and the bit (0-12) whose value gives the
		/// ascender (AscChar, AscPos) and the descender (DscChar, DscPos) of the bar.
		/// </summary>
		public static readonly int[] AscChar = new int[]
		{
			4, 0, 2, 6, 3, 5, 1, 9, 8, 7, 1, 2, 0, 6, 4, 8, 2, 9, 5, 3, 0, 1, 3, 7, 4, 6, 8, 9, 2, 0, 5, 1, 9,
			4, 3, 8, 6, 7, 1, 2, 4, 3, 9, 5, 7, 8, 3, 0, 2, 1, 4, 0, 9, 1, 7, 0, 2, 4, 6, 3, 7, 1, 9, 5, 8
		};

		public static readonly int[] AscPos = new int[]
		{
			3, 0, 8, 11, 1, 12, 8, 11, 10, 6, 4, 12, 2, 7, 9, 6, 7, 9, 2, 8, 4, 0, 12, 7, 10, 9, 0, 7, 10, 5, 7, 9, 6,
			8, 2, 12, 1, 4, 2, 0, 1, 5, 4, 6, 12, 1, 0, 9, 4, 7, 5, 10, 2, 6, 9, 11, 2, 12, 6, 7, 5, 11, 0, 3, 2
		};

		public static readonly int[] DscChar = new int[]
		{
			7, 1, 9, 5, 8, 0, 2, 4, 6, 3, 5, 8, 9, 7, 3, 0, 6, 1, 7, 4, 6, 8, 9, 2, 5, 1, 7, 5, 4, 3, 8, 7, 6,
			0, 2, 5, 4, 9, 3, 0, 1, 6, 8, 2, 0, 4, 5, 9, 6, 7, 5, 2, 6, 3, 8, 5, 1, 9, 8, 7, 4, 0, 2, 6, 3
		};

		public static readonly int[] DscPos = new int[]
		{
			2, 10, 12, 5, 9, 1, 5, 4, 3, 9, 11, 5, 10, 1, 6, 3, 4, 1, 10, 0, 2, 11, 8, 6, 1, 12, 3, 8, 6, 4, 4, 11, 0,
			6, 1, 9, 11, 5, 3, 7, 3, 10, 7, 11, 8, 2, 10, 3, 5, 8, 0, 3, 12, 11, 8, 4, 5, 1, 3, 0, 7, 12, 9, 8, 10
		};

		/// <summary>
		/// The 1287 13-bit characters with five bits set and the 78 with two bits set, in the
		/// standard's order.
		/// </summary>
		public static readonly int[] Table5Of13 = new int[1287];

		public static readonly int[] Table2Of13 = new int[78];

		static IntelligentMailAlgorithm()
		{
			InitializeNof13Table(Table5Of13, 5);
			InitializeNof13Table(Table2Of13, 2);
		}

		/// <summary>
		/// Fills the table as USPS-B-3200 does: each character with n bits set is followed by its
		/// bit reversal, and the characters that read the same both ways fill the table from its end.
		/// </summary>
		private static void InitializeNof13Table(int[] table, int n)
		{
			int lower = 0;
			int upper = table.Length - 1;
			for (int count = 0; count < 8192; count++)
			{
				int bitCount = 0;
				for (int bit = 0; bit < 13; bit++)
				{
					bitCount += (count >> bit) & 1;
				}
				if (bitCount != n)
				{
					continue;
				}
				int reverse = BarcodeAlgorithm.ReverseInt(count) >> 3;
				if (reverse < count)
				{
					continue;
				}
				if (reverse == count)
				{
					table[upper--] = count;
				}
				else
				{
					table[lower++] = count;
					table[lower++] = reverse;
				}
			}
		}
	}
}
