/*
 * Pins the linear symbologies' encoding steps to values worked from their standards, calling the
 * encoder and algorithm helpers directly with no control and no shared state. Code 39 is checked
 * as bar and space widths, check characters and full-ASCII conversion. Code 128 and GS1-128 are
 * checked as lists of symbol values ending with the check value. EAN, UPC-E and Interleaved 2 of 5
 * are checked as digit strings carrying their check digits.
 */
using System.Collections.Generic;
using System.Linq;
using Infragistics.Controls.Barcodes;
using Xunit;

namespace Barcodes.Tests
{
	public class LinearTests
	{
		/// <summary>
		/// ConvertCode yields a string whose characters are the symbol values, so appending the
		/// check character and casting each char to int gives the compared list; for "12345" the
		/// check is (105 + 1·12 + 2·34 + 3·100 + 4·21) mod 103 = 569 mod 103 = 54.
		/// </summary>
		private static int[] Code128Values(string data, bool ucc)
		{
			string code = Code128Encoder.ConvertCode(data, ucc);
			return (code + Code128Algorithm.GenerateCheckDigit(code)).Select(c => (int)c).ToArray();
		}

		// ISO/IEC 16388: data with its check character, bar/space widths as the control lays them out
		// (narrow 1, wide 3, one narrow gap between characters); the second row holds every character.
		[Theory]
		[InlineData("CODE 39", "R", "131131311131311311113111311311111133113131113311111331113111313311111111331131113111113311131131311")]
		[InlineData("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%", "0", "131131311111133131113113111131113311113131331111111113311131311331111111333111111113113131311311311111331131113111131131113113113131311311111111331131311133111111313311111111133131311113311111311331111111333111311111133111311113313131111311111131133131113113111131311311111111333131111133111131113311111131331133111111311331111131333111111113113111313311311111133131111113111131313311113111133111311113131311111313111311131113131111131313111113313111131131311")]
		public void Code39_SymbolWidths(string data, string check, string widths)
		{
			Assert.Equal(check, Code39Encoder.GenerateCheckDigit(data));
			// Each character maps to its element widths; joining with "1" puts the narrow
			// inter-character gap between them, and the asterisks add the start and stop
			// characters.
			Assert.Equal(widths, string.Join("1", ("*" + data + check + "*").Select(c => string.Concat(Code39Algorithm.Code39Chars[c]))));
		}

		/// <summary>
		/// The check character is the sum of character values mod 43: for "CODE39" 12 + 24 + 13 +
		/// 14 + 3 + 9 = 75, and 75 mod 43 = 32, which is W; lowercase letters and the asterisk give
		/// an empty result.
		/// </summary>
		[Theory]
		[InlineData("CODE39", "W")]
		[InlineData("+A", "8")]
		[InlineData("%", "%")]
		[InlineData("$/+%", "X")]
		[InlineData("abc", "")]
		[InlineData("A*B", "")]
		public void Code39_CheckCharacterModulo43(string data, string check)
		{
			Assert.Equal(check, Code39Encoder.GenerateCheckDigit(data));
		}

		[Theory]
		[InlineData("a", "+A")]
		[InlineData("Code-39.", "C+O+D+E-39.")]
		[InlineData("\0\u0001\u001a\u001b\u001f", "%U$A$Z%A%E")]
		[InlineData(" !/:;?@[_`{\u007f", " /A/O/Z%F%J%V%K%O%W%P%T")]
		public void Code39_FullAsciiConversion(string data, string converted)
		{
			Assert.Equal(converted, Code39Encoder.ConvertCode39ExCode(data));
		}

		// Symbol values, check value last: set B text (a run of 3 digits stays in B), digit runs in set C
		// (a run of 4 from set B, an odd run leaving set C), control chars in set A and back to B above '_'.
		[Theory]
		[InlineData("Code 128", new[] { 104, 35, 79, 68, 69, 0, 17, 18, 24, 64 })]
		[InlineData("AB1234", new[] { 104, 33, 34, 99, 12, 34, 102 })]
		[InlineData("12345", new[] { 105, 12, 34, 100, 21, 54 })]
		[InlineData("\u0002ABC_`abc1234\u0003", new[] { 103, 66, 33, 34, 35, 63, 100, 64, 65, 66, 67, 99, 12, 34, 101, 67, 96 })]
		public void Code128_SymbolValues(string data, int[] values)
		{
			Assert.Equal(values, Code128Values(data, false));
		}

		[Theory]
		[InlineData("(01)12345678901231", "0112345678901231", "(01)12345678901231", new[] { 105, 102, 1, 12, 34, 56, 78, 90, 12, 31, 74 })]
		[InlineData("(10)ABC123(17)230101", "10ABC123\u00ca17230101", "(10)ABC123(17)230101", new[] { 105, 102, 10, 100, 33, 34, 35, 17, 99, 23, 102, 17, 23, 1, 1, 62 })]
		public void Code128_Gs1(string data, string verified, string text, int[] values)
		{
			string code = Code128Encoder.VerifyUccValue(data, Code128CodeType.Ucc);
			Assert.Equal(verified, code);
			Assert.Equal(text, Code128Encoder.GetHumanReadableUccEan(code));
			Assert.Equal(values, Code128Values(code, true));
		}

		/// <summary>
		/// Weights 3 and 1 alternate from the rightmost digit: for "9638507" 7·3 + 0 + 5·3 + 8 +
		/// 3·3 + 6 + 9·3 = 86, so the check is 10 − 6 = 4.
		/// </summary>
		[Theory]
		[InlineData("400638133393", "1")]
		[InlineData("03600029145", "2")]
		[InlineData("9638507", "4")]
		public void EanUpc_CheckDigit(string data, string check)
		{
			Assert.Equal(check, Gs1Helper.GenerateCheckDigit(data));
		}

		// One pair per UPC-E form (last digit 0-2, 3, 4, 5-9): expansion and compression.
		[Theory]
		[InlineData("0425261", "04210000526")]
		[InlineData("0345073", "03450000007")]
		[InlineData("0456784", "04567000008")]
		[InlineData("0123457", "01234500007")]
		public void UpcE_ExpandsAndCompresses(string upcE, string upcA)
		{
			// For "0425261" the last digit 1 places the digits 4 2, then 1 and four zeros, then 5
			// 2 6, giving 04210000526.
			Assert.Equal(upcA, EanUpcAlgorithm.ConvertUpcEToUpcA(upcE));
			string check = Gs1Helper.GenerateCheckDigit(upcA);
			Assert.Equal(upcE + check, EanUpcEncoder.EncodeGtin12ToUpcECode(upcA + check));
		}

		[Fact]
		public void UpcE_NumberSystemOneExpandsWithItsDigit()
		{
			Assert.Equal("14210000526", EanUpcAlgorithm.ConvertUpcEToUpcA("1425261"));
		}

		[Fact]
		public void UpcE_UncompressibleUpcAIsRejected()
		{
			// This UPC-A lacks the zero runs that compression needs, so the result is not the
			// eight-character UPC-E form.
			Assert.NotEqual(8, EanUpcEncoder.EncodeGtin12ToUpcECode("012345678905").Length);
		}

		[Theory]
		[InlineData("1234567", "12345670")]
		[InlineData("123456", "01234565")]
		public void Interleaved2Of5_CheckDigitAndLeadingZero(string data, string encoded)
		{
			// The check digit makes "1234567" eight digits, an even count; "123456" plus its check
			// 5 is seven digits, so a leading zero completes the pairs.
			Assert.Equal(encoded, Interleaved2Of5Encoder.VerifyI25Code(data + Interleaved2Of5Encoder.GenerateCheckDigit(data)));
		}
	}
}
