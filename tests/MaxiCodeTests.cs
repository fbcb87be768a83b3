using System;
using System.Linq;
using Infragistics.Controls.Barcodes;
using Xunit;

namespace Barcodes.Tests
{
	public class MaxiCodeTests
	{
		private const string Header = "[)>\u001E01\u001D96";

		private static byte[] Encode(string data, ModeIndicator mode, string postalCode = null, int country = 0, int serviceClass = 0)
		{
			MaxiCodeErrorCorrectionLevel level = mode == ModeIndicator.Mode5 ? MaxiCodeErrorCorrectionLevel.Enhanced : MaxiCodeErrorCorrectionLevel.Standard;
			return new MaxiCodeAlgorithm().GenerateEncodingData(data, mode, level, postalCode, serviceClass, country);
		}

		// GF(64) with the prime polynomial x^6 + x + 1 (ISO/IEC 16023)
		private static int Mul(int a, int b)
		{
			int r = 0;
			for (; b != 0; b >>= 1, a = (a & 32) != 0 ? ((a << 1) ^ 0x43) : a << 1)
			{
				if ((b & 1) != 0)
				{
					r ^= a;
				}
			}
			return r;
		}

		// A Reed-Solomon codeword with n check codewords is divisible by (x - 2^1)...(x - 2^n): every syndrome is 0.
		private static void AssertCodeword(int[] codeword, int checkCount)
		{
			int root = 1;
			for (int j = 1; j <= checkCount; j++)
			{
				root = Mul(root, 2);
				Assert.Equal(0, codeword.Aggregate(0, (s, c) => Mul(s, root) ^ c));
			}
		}

		// The secondary message: two interleaves (even, odd codewords from 20) of 62 - n data then n check codewords;
		// a short message leaves its last data codewords PAD (33).
		private static void AssertSecondary(byte[] symbol, int checkCount)
		{
			for (int parity = 0; parity < 2; parity++)
			{
				int[] interleave = Enumerable.Range(0, 62).Select(k => (int)symbol[20 + 2 * k + parity]).ToArray();
				Assert.Equal(33, interleave[61 - checkCount]);
				AssertCodeword(interleave, checkCount);
			}
		}

		// Message codewords of a Mode 4/5/6 symbol: primary 1-9, then the secondary data in order.
		private static int[] Message(byte[] symbol, int count)
		{
			return symbol.Skip(1).Take(9).Concat(symbol.Skip(20)).Take(count).Select(b => (int)b).ToArray();
		}

		// Mode 2: the primary message is the 60-bit value mode | postal << 4 | length << 34 | country << 40 | service << 50,
		// six bits a codeword from the least significant end, checked by 10 RS codewords; the secondary message holds the
		// text, 84 data and 40 check codewords split into two interleaves.
		[Fact]
		public void Mode2_PrimaryMessageAndCheckCodewords()
		{
			byte[] symbol = Encode("HELLO 12", ModeIndicator.Mode2, "152382802", 840, 1);
			long value = 2 | 152382802L << 4 | 9L << 34 | 840L << 40 | 1L << 50;
			Assert.Equal(Enumerable.Range(0, 10).Select(i => (int)(value >> (6 * i) & 63)), symbol.Take(10).Select(b => (int)b));
			AssertCodeword(symbol.Take(20).Select(b => (int)b).ToArray(), 10);
			Assert.Equal(new[] { 8, 5, 12, 12, 15, 32, 49, 50, 33, 33 }, symbol.Skip(20).Take(10).Select(b => (int)b));
			AssertSecondary(symbol, 20);
		}

		// The structured carrier header carries the postal code, country and service class in the data.
		[Fact]
		public void Mode2_FieldsFromCarrierHeader()
		{
			byte[] symbol = Encode(Header + "12345\u001D056\u001D999\u001DX", ModeIndicator.Mode2);
			Assert.Equal(Encode("X", ModeIndicator.Mode2, "12345", 56, 999).Take(20), symbol.Take(20));
		}

		// Standard error correction: 20 check codewords an interleave; enhanced (Mode 5): 28.
		[Theory]
		[InlineData(4, 20)]
		[InlineData(5, 28)]
		public void SecondaryMessage_CheckCodewordsOfTheLevel(int mode, int checkCount)
		{
			byte[] symbol = Encode("Secondary message", (ModeIndicator)mode);
			Assert.Equal(mode, symbol[0]);
			AssertCodeword(symbol.Take(20).Select(b => (int)b).ToArray(), 10);
			AssertSecondary(symbol, checkCount);
		}

		// Modes 4 to 6 hold 9 data codewords in the primary message and 84 (standard) or 68 (enhanced) in the secondary;
		// a longer message is refused, not cut short by the check codewords.
		[Theory]
		[InlineData(4, 93)]
		[InlineData(5, 77)]
		public void SecondaryMessage_LongerThanTheLevelHoldsIsRefused(int mode, int capacity)
		{
			Assert.Equal(1, Encode(new string('A', capacity), (ModeIndicator)mode)[20 + capacity - 10]);
			Assert.Throws<ArgumentException>(() => Encode(new string('A', capacity + 1), (ModeIndicator)mode));
		}

		// Code sets of ISO/IEC 16023: A 59 Shift B, 63 Latch B, 60-62 Shift C/D/E (twice: lock-in), 33 PAD; C/D/E 58 Latch A;
		// E 0 NUL, 42 broken bar; D 33 u-umlaut; C 0 A-grave.
		[Theory]
		[InlineData("Aa\u00A6\u00FC\u00C0", new[] { 1, 59, 1, 62, 42, 61, 33, 60, 0, 33 })]
		[InlineData("A\0B", new[] { 1, 62, 0, 2, 33 })]
		[InlineData("abcd", new[] { 63, 1, 2, 3, 4, 33 })]
		[InlineData("\u00C0\u00C1\u00C2\u00C3", new[] { 60, 60, 0, 1, 2, 3, 58, 33, 33 })]
		[InlineData("\u00E0\u00E1\u00E2\u00E3", new[] { 61, 61, 0, 1, 2, 3, 58, 33, 33 })]
		[InlineData("\u0001\u0002\u0003\u0004", new[] { 62, 62, 1, 2, 3, 4, 58, 33, 33 })]
		[InlineData("123456789", new[] { 31, 7, 22, 60, 52, 21, 33 })]
		public void Mode4_CodeSets(string data, int[] message)
		{
			Assert.Equal(message, Message(Encode(data, ModeIndicator.Mode4), message.Length));
		}

		[Theory]
		[InlineData(2, "12345", 840, 1, true)]
		[InlineData(2, "1234567890", 840, 1, false)]
		[InlineData(2, "12A45", 840, 1, false)]
		[InlineData(3, "B1050", 56, 999, true)]
		[InlineData(3, "B10500X", 56, 999, false)]
		[InlineData(3, "B1050", 1000, 999, false)]
		[InlineData(2, "12345", -1, 1, false)]
		[InlineData(2, "12345", 840, 1000, false)]
		[InlineData(4, "anything", 1000, -1, true)]
		public void PrimaryFields_Validation(int modeNumber, string postalCode, int country, int serviceClass, bool valid)
		{
			ModeIndicator mode = (ModeIndicator)modeNumber;
			Assert.Equal(valid, MaxiCodeAlgorithm.IsPostalCodeValid(postalCode, mode) && MaxiCodeAlgorithm.IsCountryValid(country, mode)
				&& MaxiCodeAlgorithm.IsServiceClassValid(serviceClass, mode));
		}

		[Theory]
		[InlineData(2, "X", "12A45", "InvalidPostalCode")]
		[InlineData(3, "X", "B10500X", "InvalidPostalCode")]
		[InlineData(2, Header + "12345\u001D8A0\u001D001\u001DX", null, "CountryError")]
		[InlineData(2, Header + "12345\u001D1000\u001D001\u001DX", null, "PrimaryMessageError")]
		public void PrimaryFields_InvalidGiveTheError(int mode, string data, string postalCode, string error)
		{
			ArgumentException ex = Assert.Throws<ArgumentException>(() => Encode(data, (ModeIndicator)mode, postalCode));
			Assert.Equal(SR.GetString(error), ex.Message);
		}
	}
}
