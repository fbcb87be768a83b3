/*
 * Holds the Code 128 tables and small helpers used when building a symbol: a pattern for each
 * symbol value from 0 to 105 plus a stop pattern, marker chars for code-set starts, shifts and
 * switches inside an encoded string, a conversion from text chars to symbol values, and the
 * modulo-103 check value. ConvertToSymbolValue and GenerateCheckDigit return small integers carried in
 * chars; for the usual printable input these can index Code128Chars directly. The tables are
 * static and filled once by the static constructor, and the base class helpers are inherited.
 */
using System.Collections.Generic;

namespace Infragistics.Controls.Barcodes
{
	internal class Code128Algorithm : BarcodeAlgorithm
	{
		/// <summary>
		/// Marker chars are placed inside an encoded string; StartA, StartB and StartC ('g', 'h',
		/// 'i') are the values that ConvertToSymbolValue switches on.
		/// </summary>
		internal const char Shift = 'b';

		internal const char CodeABtoC = 'c';

		internal const char CodeACtoB = 'd';

		internal const char CodeBCtoA = 'e';

		internal const char Fnc1Index = 'f';

		internal const char StartA = 'g';

		internal const char StartB = 'h';

		internal const char StartC = 'i';

		/// <summary>
		/// Char value 202, separate from the letter marker Fnc1Index.
		/// </summary>
		internal const char Fnc1 = (char)202;

		/// <summary>
		/// The last char of code set A; a char above it needs code set B.
		/// </summary>
		internal const char CodeASwitchCharacter = '_';

		public const int MaxNumberEncodedChars = 48;

		/// <summary>
		/// Holds the pattern for each symbol value, keyed 0 through 105, six elements each; other
		/// keys are absent, so the indexer throws KeyNotFoundException for them.
		/// </summary>
		public static readonly Dictionary<int, byte[]> Code128Chars = new Dictionary<int, byte[]>();

		/// <summary>
		/// StopChar has seven elements against six for every Code128Chars entry, so loops over a
		/// pattern should use its Length.
		/// </summary>
		public static readonly byte[] StopChar;

		static Code128Algorithm()
		{
			Code128Chars[0] = new byte[] { 2, 1, 2, 2, 2, 2 };
			Code128Chars[1] = new byte[] { 2, 2, 2, 1, 2, 2 };
			Code128Chars[2] = new byte[] { 2, 2, 2, 2, 2, 1 };
			Code128Chars[3] = new byte[] { 1, 2, 1, 2, 2, 3 };
			Code128Chars[4] = new byte[] { 1, 2, 1, 3, 2, 2 };
			Code128Chars[5] = new byte[] { 1, 3, 1, 2, 2, 2 };
			Code128Chars[6] = new byte[] { 1, 2, 2, 2, 1, 3 };
			Code128Chars[7] = new byte[] { 1, 2, 2, 3, 1, 2 };
			Code128Chars[8] = new byte[] { 1, 3, 2, 2, 1, 2 };
			Code128Chars[9] = new byte[] { 2, 2, 1, 2, 1, 3 };
			Code128Chars[10] = new byte[] { 2, 2, 1, 3, 1, 2 };
			Code128Chars[11] = new byte[] { 2, 3, 1, 2, 1, 2 };
			Code128Chars[12] = new byte[] { 1, 1, 2, 2, 3, 2 };
			Code128Chars[13] = new byte[] { 1, 2, 2, 1, 3, 2 };
			Code128Chars[14] = new byte[] { 1, 2, 2, 2, 3, 1 };
			Code128Chars[15] = new byte[] { 1, 1, 3, 2, 2, 2 };
			Code128Chars[16] = new byte[] { 1, 2, 3, 1, 2, 2 };
			Code128Chars[17] = new byte[] { 1, 2, 3, 2, 2, 1 };
			Code128Chars[18] = new byte[] { 2, 2, 3, 2, 1, 1 };
			Code128Chars[19] = new byte[] { 2, 2, 1, 1, 3, 2 };
			Code128Chars[20] = new byte[] { 2, 2, 1, 2, 3, 1 };
			Code128Chars[21] = new byte[] { 2, 1, 3, 2, 1, 2 };
			Code128Chars[22] = new byte[] { 2, 2, 3, 1, 1, 2 };
			Code128Chars[23] = new byte[] { 3, 1, 2, 1, 3, 1 };
			Code128Chars[24] = new byte[] { 3, 1, 1, 2, 2, 2 };
			Code128Chars[25] = new byte[] { 3, 2, 1, 1, 2, 2 };
			Code128Chars[26] = new byte[] { 3, 2, 1, 2, 2, 1 };
			Code128Chars[27] = new byte[] { 3, 1, 2, 2, 1, 2 };
			Code128Chars[28] = new byte[] { 3, 2, 2, 1, 1, 2 };
			Code128Chars[29] = new byte[] { 3, 2, 2, 2, 1, 1 };
			Code128Chars[30] = new byte[] { 2, 1, 2, 1, 2, 3 };
			Code128Chars[31] = new byte[] { 2, 1, 2, 3, 2, 1 };
			Code128Chars[32] = new byte[] { 2, 3, 2, 1, 2, 1 };
			Code128Chars[33] = new byte[] { 1, 1, 1, 3, 2, 3 };
			Code128Chars[34] = new byte[] { 1, 3, 1, 1, 2, 3 };
			Code128Chars[35] = new byte[] { 1, 3, 1, 3, 2, 1 };
			Code128Chars[36] = new byte[] { 1, 1, 2, 3, 1, 3 };
			Code128Chars[37] = new byte[] { 1, 3, 2, 1, 1, 3 };
			Code128Chars[38] = new byte[] { 1, 3, 2, 3, 1, 1 };
			Code128Chars[39] = new byte[] { 2, 1, 1, 3, 1, 3 };
			Code128Chars[40] = new byte[] { 2, 3, 1, 1, 1, 3 };
			Code128Chars[41] = new byte[] { 2, 3, 1, 3, 1, 1 };
			Code128Chars[42] = new byte[] { 1, 1, 2, 1, 3, 3 };
			Code128Chars[43] = new byte[] { 1, 1, 2, 3, 3, 1 };
			Code128Chars[44] = new byte[] { 1, 3, 2, 1, 3, 1 };
			Code128Chars[45] = new byte[] { 1, 1, 3, 1, 2, 3 };
			Code128Chars[46] = new byte[] { 1, 1, 3, 3, 2, 1 };
			Code128Chars[47] = new byte[] { 1, 3, 3, 1, 2, 1 };
			Code128Chars[48] = new byte[] { 3, 1, 3, 1, 2, 1 };
			Code128Chars[49] = new byte[] { 2, 1, 1, 3, 3, 1 };
			Code128Chars[50] = new byte[] { 2, 3, 1, 1, 3, 1 };
			Code128Chars[51] = new byte[] { 2, 1, 3, 1, 1, 3 };
			Code128Chars[52] = new byte[] { 2, 1, 3, 3, 1, 1 };
			Code128Chars[53] = new byte[] { 2, 1, 3, 1, 3, 1 };
			Code128Chars[54] = new byte[] { 3, 1, 1, 1, 2, 3 };
			Code128Chars[55] = new byte[] { 3, 1, 1, 3, 2, 1 };
			Code128Chars[56] = new byte[] { 3, 3, 1, 1, 2, 1 };
			Code128Chars[57] = new byte[] { 3, 1, 2, 1, 1, 3 };
			Code128Chars[58] = new byte[] { 3, 1, 2, 3, 1, 1 };
			Code128Chars[59] = new byte[] { 3, 3, 2, 1, 1, 1 };
			Code128Chars[60] = new byte[] { 3, 1, 4, 1, 1, 1 };
			Code128Chars[61] = new byte[] { 2, 2, 1, 4, 1, 1 };
			Code128Chars[62] = new byte[] { 4, 3, 1, 1, 1, 1 };
			Code128Chars[63] = new byte[] { 1, 1, 1, 2, 2, 4 };
			Code128Chars[64] = new byte[] { 1, 1, 1, 4, 2, 2 };
			Code128Chars[65] = new byte[] { 1, 2, 1, 1, 2, 4 };
			Code128Chars[66] = new byte[] { 1, 2, 1, 4, 2, 1 };
			Code128Chars[67] = new byte[] { 1, 4, 1, 1, 2, 2 };
			Code128Chars[68] = new byte[] { 1, 4, 1, 2, 2, 1 };
			Code128Chars[69] = new byte[] { 1, 1, 2, 2, 1, 4 };
			Code128Chars[70] = new byte[] { 1, 1, 2, 4, 1, 2 };
			Code128Chars[71] = new byte[] { 1, 2, 2, 1, 1, 4 };
			Code128Chars[72] = new byte[] { 1, 2, 2, 4, 1, 1 };
			Code128Chars[73] = new byte[] { 1, 4, 2, 1, 1, 2 };
			Code128Chars[74] = new byte[] { 1, 4, 2, 2, 1, 1 };
			Code128Chars[75] = new byte[] { 2, 4, 1, 2, 1, 1 };
			Code128Chars[76] = new byte[] { 2, 2, 1, 1, 1, 4 };
			Code128Chars[77] = new byte[] { 4, 1, 3, 1, 1, 1 };
			Code128Chars[78] = new byte[] { 2, 4, 1, 1, 1, 2 };
			Code128Chars[79] = new byte[] { 1, 3, 4, 1, 1, 1 };
			Code128Chars[80] = new byte[] { 1, 1, 1, 2, 4, 2 };
			Code128Chars[81] = new byte[] { 1, 2, 1, 1, 4, 2 };
			Code128Chars[82] = new byte[] { 1, 2, 1, 2, 4, 1 };
			Code128Chars[83] = new byte[] { 1, 1, 4, 2, 1, 2 };
			Code128Chars[84] = new byte[] { 1, 2, 4, 1, 1, 2 };
			Code128Chars[85] = new byte[] { 1, 2, 4, 2, 1, 1 };
			Code128Chars[86] = new byte[] { 4, 1, 1, 2, 1, 2 };
			Code128Chars[87] = new byte[] { 4, 2, 1, 1, 1, 2 };
			Code128Chars[88] = new byte[] { 4, 2, 1, 2, 1, 1 };
			Code128Chars[89] = new byte[] { 2, 1, 2, 1, 4, 1 };
			Code128Chars[90] = new byte[] { 2, 1, 4, 1, 2, 1 };
			Code128Chars[91] = new byte[] { 4, 1, 2, 1, 2, 1 };
			Code128Chars[92] = new byte[] { 1, 1, 1, 1, 4, 3 };
			Code128Chars[93] = new byte[] { 1, 1, 1, 3, 4, 1 };
			Code128Chars[94] = new byte[] { 1, 3, 1, 1, 4, 1 };
			Code128Chars[95] = new byte[] { 1, 1, 4, 1, 1, 3 };
			Code128Chars[96] = new byte[] { 1, 1, 4, 3, 1, 1 };
			Code128Chars[97] = new byte[] { 4, 1, 1, 1, 1, 3 };
			Code128Chars[98] = new byte[] { 4, 1, 1, 3, 1, 1 };
			Code128Chars[99] = new byte[] { 1, 1, 3, 1, 4, 1 };
			Code128Chars[100] = new byte[] { 1, 1, 4, 1, 3, 1 };
			Code128Chars[101] = new byte[] { 3, 1, 1, 1, 4, 1 };
			Code128Chars[102] = new byte[] { 4, 1, 1, 1, 3, 1 };
			Code128Chars[103] = new byte[] { 2, 1, 1, 4, 1, 2 };
			Code128Chars[104] = new byte[] { 2, 1, 1, 2, 1, 4 };
			Code128Chars[105] = new byte[] { 2, 1, 1, 2, 3, 2 };
			StopChar = new byte[] { 2, 3, 3, 1, 1, 1, 2 };
		}

		/// <summary>
		/// Returns a weighted sum modulo 103: the first char counts once and the char at index i
		/// counts i times, all by numeric char value. Example with values 104, 33, 34: 104 + 1*33 +
		/// 2*34 = 205, and 205 % 103 = 102, returned as (char)102. An empty code throws
		/// IndexOutOfRangeException at code[0].
		/// </summary>
		public static char GenerateCheckDigit(string code)
		{
			int checkSum = code[0];
			for (int i = 1; i < code.Length; i++)
			{
				checkSum = checkSum + i * code[i];
			}
			checkSum = checkSum % 103;
			return (char)checkSum;
		}

		/// <summary>
		/// Turns a text char into its symbol value in a code set. For StartA, chars 0-31 map to
		/// 64-95 (char 0 becomes 64) and other chars drop by 32 (' ' becomes 0, 'A' becomes 33).
		/// StartB, StartC and any other codeSet all subtract 32, so 'a' becomes 65, and no codeSet
		/// throws.
		/// </summary>
		internal static char ConvertToSymbolValue(char s, char codeSet)
		{
			switch (codeSet)
			{
				case StartA:
					{
						if (s < ' ')
						{
							return (char)(s + 64);
						}
						return (char)(s - 32);
					}

				case StartB:
				case StartC:
				default:
					{
						return (char)(s - 32);
					}
			}
		}
	}
}
