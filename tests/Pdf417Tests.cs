/*
 * Checks the PDF417 encoder by building whole symbols and reading them back with a small
 * reader-side decoder for text, numeric and byte compaction. Every encoding must fill the
 * rows-by-columns grid, and the data region is taken from the length descriptor with the trailing
 * pad stripped. The tests compare decoded text and codeword lists with hand-worked values, test
 * the error-correction codewords as polynomial roots over GF(929), and cover the minimum
 * error-correction level, the refused settings' messages and the three cluster tables.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;
using Infragistics.Controls.Barcodes;
using Xunit;

namespace Barcodes.Tests
{
	public class Pdf417Tests
	{
		/// <summary>
		/// A zero for columns or rows leaves that dimension unset; the level goes by reference
		/// because the encoder reports the level it used.
		/// </summary>
		private static int[] Encode(string data, CompactionMode mode, ref Pdf417ErrorCorrectionLevel level, bool minimum = false, int columns = 0, int rows = 0)
		{
			Pdf417Encoder encoder = new Pdf417Encoder { YDimension = 0.99 };
			SizeSettings size = new SizeSettings(columns == 0 ? (int?)null : columns, rows == 0 ? (int?)null : rows, null);
			int[] codewords = encoder.GenerateBarcodeMsg(data, mode, ref level, minimum, size, 0.33).Select(c => (int)c).ToArray();
			Assert.Equal(encoder.CodeRowsNumber * encoder.CodeColumnsNumber, codewords.Length);
			return codewords;
		}

		// the data codewords after the length descriptor, before any pad
		private static int[] Data(string data, CompactionMode mode)
		{
			Pdf417ErrorCorrectionLevel level = Pdf417ErrorCorrectionLevel.Level0;
			int[] codewords = Encode(data, mode, ref level);
			// The first codeword is the length descriptor, counting itself, the data and the pad
			// but not the error-correction codewords; trailing 900s are the pad.
			return codewords.Skip(1).Take(codewords[0] - 1).Reverse().SkipWhile(c => c == 900).Reverse().ToArray();
		}

		// a reader's decoding of text, numeric and byte compaction (ISO/IEC 15438)
		private static string Decode(int[] cws)
		{
			string[] sets = { "ABCDEFGHIJKLMNOPQRSTUVWXYZ ", "abcdefghijklmnopqrstuvwxyz ", "0123456789&\r\t,:#-.$/+%*=^- ", ";<>@[\\]_`~!\r\t,:\n-.$/\"|*()?{}'" };
			StringBuilder text = new StringBuilder();
			// Decoding starts in text compaction in the alpha submode; shift holds a one-character
			// submode shift, or -1 when none is pending.
			int mode = 900, sub = 0, shift = -1;
			for (int i = 0; i < cws.Length;)
			{
				// 913 shifts one byte: the next codeword is the byte itself, and text decoding
				// resumes in the submode it left.
				if (cws[i] == 913) { text.Append((char)cws[i + 1]); i += 2; shift = -1; continue; }
				if (cws[i] >= 900) { mode = cws[i++]; sub = 0; shift = -1; continue; }
				int end = i;
				while (end < cws.Length && cws[end] < 900) end++;
				if (mode == 900)
				{
					// Each codeword packs two values as high·30 + low: for "Ab1" the codewords 27,
					// 58, 59 split into 0 27, 1 28, 1 29, read as A, latch lower, b, latch mixed,
					// 1, and a trailing punctuation shift that fills the odd half.
					for (; i < end; i++)
						foreach (int v in new[] { cws[i] / 30, cws[i] % 30 })
						{
							int set = shift >= 0 ? shift : sub;
							shift = -1;
							if (set == 3) { if (v == 29) sub = 0; else text.Append(sets[3][v]); }
							else if (v == 25 && set == 2) sub = 3;
							else if (v <= 26) text.Append(sets[set][v]);
							else if (v == 27) { if (set == 1) shift = 0; else sub = 1; }
							else if (v == 28) sub = set == 2 ? 0 : 2;
							else shift = 3;
						}
				}
				else if (mode == 902)
				{
					for (; i < end; i += 15)
					{
						BigInteger value = 0;
						for (int j = i; j < System.Math.Min(i + 15, end); j++) value = value * 900 + cws[j];
						// Each group of up to 15 codewords is a base-900 number whose decimal form
						// starts with an added 1, dropped here.
						text.Append(value.ToString().Substring(1));
					}
					i = end;
				}
				else
				{
					// After 924 every codeword falls in groups of five holding six bytes; after
					// 901 at least one codeword is held back as a single byte, so "ABCDEFG" gives
					// one group for ABCDEF and 71 for G.
					for (int g = mode == 924 ? (end - i) / 5 : (end - i - 1) / 5; g > 0; g--, i += 5)
					{
						long value = 0;
						for (int j = 0; j < 5; j++) value = value * 900 + cws[i + j];
						for (int j = 5; j >= 0; j--) text.Append((char)((value >> (8 * j)) & 255));
					}
					for (; i < end; i++) text.Append((char)cws[i]);
				}
			}
			return text.ToString();
		}

		[Fact]
		public void MixedTextAndDigitsDecodeBackWithValidErrorCorrection()
		{
			string data = "Order 4711: 12 boxes; ship to Main St. 12345678901234567 b\u00e9 p.o. \"A\"";
			Pdf417ErrorCorrectionLevel level = Pdf417ErrorCorrectionLevel.Level0;
			int[] codewords = Encode(data, CompactionMode.Unspecified, ref level, true);
			int ecCount = 2 << (int)level;

			// By the minimum-level test's thresholds, level 3 means descriptor and data come to
			// between 41 and 320 codewords, and 2 << 3 gives 16 check codewords.
			Assert.Equal(Pdf417ErrorCorrectionLevel.Level3, level);
			Assert.Equal(codewords.Length - ecCount, codewords[0]);
			Assert.Equal(data, Decode(codewords.Skip(1).Take(codewords[0] - 1).ToArray()));

			// the codeword polynomial has the roots 3, 3^2 ... 3^ecCount over GF(929)
			long root = 1;
			for (int j = 1; j <= ecCount; j++)
			{
				root = root * 3 % 929;
				long sum = 0;
				// Horner's scheme with the first codeword as the highest power gives the
				// polynomial's value at the root mod 929.
				foreach (int codeword in codewords) sum = (sum * root + codeword) % 929;
				Assert.Equal(0, sum);
			}
		}

		[Fact]
		public void LongDigitRunTakesNumericCompactionIn44DigitGroups()
		{
			// 44 digits, then the standard's example 000213298174000
			string data = "12345678901234567890123456789012345678901234" + "000213298174000";

			// 902 latches numeric; the first 44 digits become 15 codewords and the remaining 15
			// digits 6 more.
			Assert.Equal(new[] { 902, 491, 81, 137, 450, 302, 67, 15, 174, 492, 862, 667, 475, 869, 12, 434, 1, 624, 434, 632, 282, 200 }, Data(data, CompactionMode.Unspecified));
		}

		/// <summary>
		/// Twelve bytes are a multiple of six, so 924 and two groups of five; seven bytes take 901,
		/// one group and a single byte; a lone byte takes the 913 shift.
		/// </summary>
		[Theory]
		[InlineData("ABCDEFGHIJKL", new[] { 924, 109, 326, 368, 127, 330, 119, 411, 338, 47, 816 })]
		[InlineData("ABCDEFG", new[] { 901, 109, 326, 368, 127, 330, 71 })]
		[InlineData("\u00e9", new[] { 913, 233 })]
		public void ByteCompaction(string data, int[] expected)
		{
			Assert.Equal(expected, Data(data, CompactionMode.Byte));
		}

		/// <summary>
		/// For "a;b", 810 is 27·30 + 0, latch lower then a; 870 is 29·30 + 0, punctuation shift
		/// then semicolon; 59 is 1·30 + 29, b then a padding shift.
		/// </summary>
		[Theory]
		[InlineData("Ab1", false, new[] { 27, 58, 59 })]
		[InlineData("a;b", false, new[] { 810, 870, 59 })]
		[InlineData("aBc", false, new[] { 810, 811, 89 })]
		[InlineData("1;<A", false, new[] { 841, 750, 59, 29 })]
		[InlineData("ABCDE\u00e9FGHIJ", true, new[] { 1, 63, 149, 913, 233, 156, 218, 299 })]
		[InlineData("ab1;<>\u00e9;;xyz", true, new[] { 810, 58, 55, 1, 89, 913, 233, 870, 870, 833, 745 })]
		public void TextSubmodeLatchesAndShifts(string data, bool automatic, int[] expected)
		{
			Assert.Equal(expected, Data(data, automatic ? CompactionMode.Unspecified : CompactionMode.Text));
		}

		[Theory]
		[InlineData("ABCDEFGHIJKLMNOPQRSTUVWXYZ", "Unspecified", 1, 3, "PDF417InvalidRowsColumnsCombination", "3", "1")]
		[InlineData(null, "Text", 1, 0, "PDF417InvalidRowsColumnsCombination", "90", "1")]
		[InlineData("12A", "Numeric", 0, 0, "WrongCompactionMode", "Numeric", "")]
		[InlineData("a\u00e9", "Text", 0, 0, "WrongCompactionMode", "Text", "")]
		public void RefusedSettingsGiveTheError(string data, string mode, int columns, int rows, string key, string first, string second)
		{
			Pdf417ErrorCorrectionLevel level = Pdf417ErrorCorrectionLevel.Level0;
			System.ArgumentException exception = Assert.Throws<System.ArgumentException>(() => Encode(data ?? new string('A', 200), System.Enum.Parse<CompactionMode>(mode), ref level, false, columns, rows));

			// The expected message is the resource text with {0} and {1} replaced by the two given
			// arguments; null data is encoded as 200 letters.
			Assert.Equal(SR.GetString(key).Replace("{0}", first).Replace("{1}", second), exception.Message);
		}

		/// <summary>
		/// A start of 1 with 321 data codewords still rises to 5, a start of 6 is kept, and without
		/// minimum the start of 0 stays.
		/// </summary>
		[Theory]
		[InlineData(78, 0, true, 2)]
		[InlineData(80, 0, true, 3)]
		[InlineData(638, 0, true, 4)]
		[InlineData(640, 1, true, 5)]
		[InlineData(80, 6, true, 6)]
		[InlineData(80, 0, false, 0)]
		public void MinimumErrorCorrectionLevelForTheDataLength(int letters, int start, bool minimum, int expected)
		{
			// two letters a codeword, plus the length descriptor: 40, 41, 320 and 321 data codewords
			Pdf417ErrorCorrectionLevel level = (Pdf417ErrorCorrectionLevel)start;
			int[] codewords = Encode(new string('A', letters), CompactionMode.Text, ref level, minimum);

			Assert.Equal((Pdf417ErrorCorrectionLevel)expected, level);
			Assert.Equal(2 << expected, codewords.Length - codewords[0]);
		}

		[Fact]
		public void ClustersHoldTheStandardPatterns()
		{
			int[][] clusters = Pdf417Encoder.Clusters;

			Assert.Equal(new[] { 0x1d5c0, 0x1eaf0, 0x1bef4, 0x1f560, 0x1fab8, 0x13f26, 0x1abe0, 0x1d5f8, 0x1c7ea },
				new[] { clusters[0][0], clusters[0][1], clusters[0][928], clusters[1][0], clusters[1][1], clusters[1][928], clusters[2][0], clusters[2][1], clusters[2][928] });
			Assert.Equal(3 * 929, clusters.SelectMany(c => c).Distinct().Count());

			// 17 modules in 4 bars and 4 spaces of 1 to 6 modules, bar first; cluster (b1 - b2 + b3 - b4 + 9) mod 9
			for (int k = 0; k < 3; k++)
			{
				Assert.Equal(929, clusters[k].Length);
				foreach (int pattern in clusters[k])
				{
					List<int> widths = new List<int> { 1 };
					// Run lengths from bit 15 down: a bit equal to the one above lengthens the
					// current element, otherwise starts the next; bit 16 opens the first element
					// at width 1.
					for (int bit = 15; bit >= 0; bit--)
					{
						if (((pattern >> bit) & 1) == ((pattern >> (bit + 1)) & 1)) widths[widths.Count - 1]++;
						else widths.Add(1);
					}
					// Bit 16 set makes each pattern open with a bar, and the standard's width rule
					// asks for eight elements of at most six modules.
					Assert.True(pattern >> 16 == 1 && widths.Count == 8 && widths.All(w => w <= 6), pattern.ToString("x"));
					Assert.Equal(3 * k, (widths[0] - widths[2] + widths[4] - widths[6] + 9) % 9);
				}
			}
		}
	}
}
