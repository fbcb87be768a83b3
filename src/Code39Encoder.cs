using System.Text;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Converts text to Code 39 (ISO/IEC 16388) characters and generates its check character.
	/// </summary>
	internal static class Code39Encoder
	{
		/// <summary>
		/// The 43 data characters in the order of their values 0 to 42.
		/// </summary>
		private const string Code39CharSet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

		/// <summary>
		/// The Full ASCII pair (or single character) for each ASCII char 0 to 127.
		/// </summary>
		private static readonly string[] FullAsciiChars = new string[]
		{
			"%U", "$A", "$B", "$C", "$D", "$E", "$F", "$G", "$H", "$I", "$J", "$K", "$L", "$M", "$N", "$O",
			"$P", "$Q", "$R", "$S", "$T", "$U", "$V", "$W", "$X", "$Y", "$Z", "%A", "%B", "%C", "%D", "%E",
			" ", "/A", "/B", "/C", "/D", "/E", "/F", "/G", "/H", "/I", "/J", "/K", "/L", "-", ".", "/O",
			"0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "/Z", "%F", "%G", "%H", "%I", "%J",
			"%V", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O",
			"P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z", "%K", "%L", "%M", "%N", "%O",
			"%W", "+A", "+B", "+C", "+D", "+E", "+F", "+G", "+H", "+I", "+J", "+K", "+L", "+M", "+N", "+O",
			"+P", "+Q", "+R", "+S", "+T", "+U", "+V", "+W", "+X", "+Y", "+Z", "%P", "%Q", "%R", "%S", "%T"
		};

		/// <summary>
		/// Converts a text of ASCII chars to the Code 39 characters of Full ASCII Code 39.
		/// </summary>
		/// <param name="code">The text, every char from 0 to 127.</param>
		/// <returns>The text in Code 39 characters.</returns>
		public static string ConvertCode39ExCode(string code)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < code.Length; i++)
			{
				sb.Append(FullAsciiChars[code[i]]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Generates the modulo 43 check character.
		/// </summary>
		/// <param name="code">The Code 39 characters.</param>
		/// <returns>The check character, or an empty string when a char is not a Code 39 character.</returns>
		public static string GenerateCheckDigit(string code)
		{
			int sum = 0;
			for (int i = 0; i < code.Length; i++)
			{
				int value = Code39CharSet.IndexOf(code[i]);
				if (value < 0)
				{
					return string.Empty;
				}
				sum += value;
			}
			return Code39CharSet[sum % 43].ToString();
		}
	}
}
