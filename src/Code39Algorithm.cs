using System.Collections.Generic;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Holds the Code 39 character patterns (ISO/IEC 16388).
	/// </summary>
	internal class Code39Algorithm : BarcodeAlgorithm
	{
		/// <summary>
		/// The nine element widths of each character, bar first, narrow 1 and wide 3; the
		/// intercharacter gap is not part of the pattern.
		/// </summary>
		public static readonly Dictionary<char, byte[]> Code39Chars;

		static Code39Algorithm()
		{
			Code39Chars = new Dictionary<char, byte[]>();
			Code39Chars['0'] = new byte[] { 1, 1, 1, 3, 3, 1, 3, 1, 1 };
			Code39Chars['1'] = new byte[] { 3, 1, 1, 3, 1, 1, 1, 1, 3 };
			Code39Chars['2'] = new byte[] { 1, 1, 3, 3, 1, 1, 1, 1, 3 };
			Code39Chars['3'] = new byte[] { 3, 1, 3, 3, 1, 1, 1, 1, 1 };
			Code39Chars['4'] = new byte[] { 1, 1, 1, 3, 3, 1, 1, 1, 3 };
			Code39Chars['5'] = new byte[] { 3, 1, 1, 3, 3, 1, 1, 1, 1 };
			Code39Chars['6'] = new byte[] { 1, 1, 3, 3, 3, 1, 1, 1, 1 };
			Code39Chars['7'] = new byte[] { 1, 1, 1, 3, 1, 1, 3, 1, 3 };
			Code39Chars['8'] = new byte[] { 3, 1, 1, 3, 1, 1, 3, 1, 1 };
			Code39Chars['9'] = new byte[] { 1, 1, 3, 3, 1, 1, 3, 1, 1 };
			Code39Chars['A'] = new byte[] { 3, 1, 1, 1, 1, 3, 1, 1, 3 };
			Code39Chars['B'] = new byte[] { 1, 1, 3, 1, 1, 3, 1, 1, 3 };
			Code39Chars['C'] = new byte[] { 3, 1, 3, 1, 1, 3, 1, 1, 1 };
			Code39Chars['D'] = new byte[] { 1, 1, 1, 1, 3, 3, 1, 1, 3 };
			Code39Chars['E'] = new byte[] { 3, 1, 1, 1, 3, 3, 1, 1, 1 };
			Code39Chars['F'] = new byte[] { 1, 1, 3, 1, 3, 3, 1, 1, 1 };
			Code39Chars['G'] = new byte[] { 1, 1, 1, 1, 1, 3, 3, 1, 3 };
			Code39Chars['H'] = new byte[] { 3, 1, 1, 1, 1, 3, 3, 1, 1 };
			Code39Chars['I'] = new byte[] { 1, 1, 3, 1, 1, 3, 3, 1, 1 };
			Code39Chars['J'] = new byte[] { 1, 1, 1, 1, 3, 3, 3, 1, 1 };
			Code39Chars['K'] = new byte[] { 3, 1, 1, 1, 1, 1, 1, 3, 3 };
			Code39Chars['L'] = new byte[] { 1, 1, 3, 1, 1, 1, 1, 3, 3 };
			Code39Chars['M'] = new byte[] { 3, 1, 3, 1, 1, 1, 1, 3, 1 };
			Code39Chars['N'] = new byte[] { 1, 1, 1, 1, 3, 1, 1, 3, 3 };
			Code39Chars['O'] = new byte[] { 3, 1, 1, 1, 3, 1, 1, 3, 1 };
			Code39Chars['P'] = new byte[] { 1, 1, 3, 1, 3, 1, 1, 3, 1 };
			Code39Chars['Q'] = new byte[] { 1, 1, 1, 1, 1, 1, 3, 3, 3 };
			Code39Chars['R'] = new byte[] { 3, 1, 1, 1, 1, 1, 3, 3, 1 };
			Code39Chars['S'] = new byte[] { 1, 1, 3, 1, 1, 1, 3, 3, 1 };
			Code39Chars['T'] = new byte[] { 1, 1, 1, 1, 3, 1, 3, 3, 1 };
			Code39Chars['U'] = new byte[] { 3, 3, 1, 1, 1, 1, 1, 1, 3 };
			Code39Chars['V'] = new byte[] { 1, 3, 3, 1, 1, 1, 1, 1, 3 };
			Code39Chars['W'] = new byte[] { 3, 3, 3, 1, 1, 1, 1, 1, 1 };
			Code39Chars['X'] = new byte[] { 1, 3, 1, 1, 3, 1, 1, 1, 3 };
			Code39Chars['Y'] = new byte[] { 3, 3, 1, 1, 3, 1, 1, 1, 1 };
			Code39Chars['Z'] = new byte[] { 1, 3, 3, 1, 3, 1, 1, 1, 1 };
			Code39Chars['-'] = new byte[] { 1, 3, 1, 1, 1, 1, 3, 1, 3 };
			Code39Chars['.'] = new byte[] { 3, 3, 1, 1, 1, 1, 3, 1, 1 };
			Code39Chars[' '] = new byte[] { 1, 3, 3, 1, 1, 1, 3, 1, 1 };
			Code39Chars['$'] = new byte[] { 1, 3, 1, 3, 1, 3, 1, 1, 1 };
			Code39Chars['/'] = new byte[] { 1, 3, 1, 3, 1, 1, 1, 3, 1 };
			Code39Chars['+'] = new byte[] { 1, 3, 1, 1, 1, 3, 1, 3, 1 };
			Code39Chars['%'] = new byte[] { 1, 1, 1, 3, 1, 3, 1, 3, 1 };
			Code39Chars['*'] = new byte[] { 1, 3, 1, 1, 3, 1, 3, 1, 1 };
		}
	}
}
