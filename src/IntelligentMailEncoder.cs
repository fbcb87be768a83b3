/*
 * Turns a routing code and a tracking code into a 65-letter bar string of F, A, D and T.
 * ConvertBinaryCode folds both codes into one number, which is converted to hex and left-padded to
 * 26 characters. GenerateFrameCheckSequence hashes its 13 character pairs into an 11-bit check
 * value. The hex string and that check value feed ConvertBinaryToCodewords, then
 * ConvertCodewordsToCharacters, so the check must be computed first. The resulting ten 13-bit
 * characters are sampled bit by bit through the position tables.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Barcodes
{
	internal class IntelligentMailEncoder : BarcodeAlgorithm
	{
		public static string GetBarcodeLetters(string routingCode, string trackingCode)
		{
			string binaryCode = ConvertBinaryCode(trackingCode, routingCode);
			// Only the first 13 pairs are read by the frame check, so a string longer than 26
			// characters adds pairs that are never hashed.
			string[] binaryCodeArr = new string[binaryCode.Length / 2];
			for (int i = 0; i < binaryCodeArr.Length; i++)
			{
				binaryCodeArr[i] = binaryCode.Substring(2 * i, 2);
			}

			string fcs = GenerateFrameCheckSequence(binaryCodeArr).PadLeft(3, '0');
			int[] codewords = ConvertBinaryToCodewords(binaryCode, fcs);

			int[] barcodeCharacters = ConvertCodewordsToCharacters(codewords, fcs);

			string result = string.Empty;
			for (int i = 0; i < 65; i++)
			{
				// A bar ascends when bit AscPos[i] of character AscChar[i] is set. Descending is
				// tested the same way with the Dsc tables.
				bool asc = (((barcodeCharacters[IntelligentMailAlgorithm.AscChar[i]]) & BarcodeAlgorithm.Pow(2, IntelligentMailAlgorithm.AscPos[i])) > 0);
				bool dsc = (((barcodeCharacters[IntelligentMailAlgorithm.DscChar[i]]) & BarcodeAlgorithm.Pow(2, IntelligentMailAlgorithm.DscPos[i])) > 0);

				if (asc & dsc)
					result += "F";
				else if (asc)
					result += "A";
				else if (dsc)
					result += "D";
				else
					result += "T";
			}
			return result;
		}

		static int[] ConvertCodewordsToCharacters(int[] codewords, string fcs)
		{
			int[] barCode = new int[10];
			// The mask starts at bit 9 and halves per codeword, so codeword 0 tests bit 9 of the
			// check and codeword 9 tests bit 0.
			int mask = 512;
			int check = BarcodeAlgorithm.ConvertHexToIntValue(fcs);
			int k = 0;
			int y;
			int character;
			foreach (int codeword in codewords)
			{
				// Values up to 1286 index the first table directly; larger ones are offset, so
				// 1290 selects Table2Of13[3].
				if (codeword <= 1286)
				{
					y = codeword;
					character = IntelligentMailAlgorithm.Table5Of13[y];
				}
				else
				{
					y = codeword - 1287;
					character = IntelligentMailAlgorithm.Table2Of13[y];
				}
				if ((check & mask) > 0)
				{
					// Inverts only the low 13 bits, keeping the character in range.
					character = (~character) & 8191;
				}
				barCode[k++] = character;

				mask /= 2;
			}
			int lenBarCode = barCode.Length;
			int[] returnBarCode = new int[lenBarCode];
			// Reversal puts the last codeword's character at index 0, which is the order the
			// Asc/Dsc tables index into.
			for (int m = 0; m < barCode.Length; m++)
			{
				returnBarCode[lenBarCode - m - 1] = barCode[m];
			}

			return returnBarCode;
		}

		static string ConvertBinaryCode(string trackingCode, string routingCode)
		{
			// Example: empty routing gives 0; tracking digits 1 and 2 give ((0*10)+1)*5+2 = 7. The
			// remaining 18 digits are then appended as text, so tracking needs at least 20
			// characters.
			decimal n = ConvertRoutingCode(routingCode);
			n *= 10;
			n += decimal.Parse(trackingCode[0].ToString(), CultureInfoHelper.CultureToUse);
			n *= 5;
			n += decimal.Parse(trackingCode[1].ToString(), CultureInfoHelper.CultureToUse);

			string s = n.ToString(CultureInfoHelper.CultureToUse) + trackingCode.Substring(2, 18);

			return BarcodeAlgorithm.ConvertDecimalToHexValue(s).PadLeft(26, '0');
		}

		/// <summary>
		/// Convert routing code to decimal 
		/// the code must have 0, 5, 9 or 11 digits
		/// </summary>
		static decimal ConvertRoutingCode(string code)
		{
			switch (code.Length)
			{
				case 0:
					{
						return 0;
					}
				case 5:
					{
						return (decimal.Parse(code, CultureInfoHelper.CultureToUse) + 1);
					}
				case 9:
					{
						return (decimal.Parse(code, CultureInfoHelper.CultureToUse) + 100001);
					}
				case 11:
					{
						return (decimal.Parse(code, CultureInfoHelper.CultureToUse) + 1000100001);
					}
				// Lengths not listed still receive the 11-digit offset, e.g. "12345" gives 12346
				// but a 7-digit code gets 1000100001 added.
				default:
					{
						return (decimal.Parse(code, CultureInfoHelper.CultureToUse) + 1000100001);
					}
			}
		}
		/// <summary>
		/// Calculates frame check subsequence
		/// </summary>
		static string GenerateFrameCheckSequence(string[] binaryCodeArr)
		{
			int poly = 0xF35;
			int reg = 0x7FF;

			int b, k;
			// Shifting by 5 aligns bit 5 of the first byte with the tested bit 10; the six
			// iterations skip that byte's top two bits.
			int data = BarcodeAlgorithm.ConvertHexToIntValue(binaryCodeArr[0]) << 5;

			for (int bit = 2; bit < 8; bit++)
			{
				// Shift binds tighter than &, so this tests bit 10 of reg XOR data.
				b = (reg ^ data) & 1 << 10;
				if (b != 0)
				{
					reg = ((reg << 1) ^ poly);
				}
				else
				{
					reg <<= 1;
				}

				reg &= 0x7FF;
				data <<= 1;
			}

			for (k = 1; k < 13; k++)
			{
				data = BarcodeAlgorithm.ConvertHexToIntValue(binaryCodeArr[k]) << 3;
				for (int bit = 0; bit < 8; bit++)
				{
					b = (reg ^ data) & 1 << 10;
					if (b != 0)
					{
						reg = ((reg << 1) ^ poly);
					}
					else
					{
						reg <<= 1;
					}
					reg &= 0x7FF;
					data <<= 1;
				}
			}


			return BarcodeAlgorithm.ConvertDecimalToHexValue(Convert.ToString(reg, CultureInfoHelper.CultureToUse));
		}
		/// <summary>
		/// Converts binary delivery point code and frame check sequence 11-bit binary number into a set of ten numeric codeword values
		/// </summary>
		static int[] ConvertBinaryToCodewords(string code, string fcs)
		{
			int[] returnBarCode = new int[10];
			string value = BarcodeAlgorithm.ConvertHexToDecimalValue(code);
			int divisor = 636;


			int res = int.Parse(BarcodeAlgorithm.GetRemainder(value, divisor), CultureInfoHelper.CultureToUse);
			// The first remainder is doubled; the rest of the number is then split by repeated
			// division by 1365, and the final quotient becomes codeword 9.
			returnBarCode[0] = res * 2;
			value = BarcodeAlgorithm.GetDivisor(value, divisor);
			divisor = 1365;

			for (int i = 1; i < 9; i++)
			{
				returnBarCode[i] = int.Parse(BarcodeAlgorithm.GetRemainder(value, divisor), CultureInfoHelper.CultureToUse);
				value = BarcodeAlgorithm.GetDivisor(value, divisor);
			}

			returnBarCode[9] = int.Parse(value, CultureInfoHelper.CultureToUse);
			int fcsValue = BarcodeAlgorithm.ConvertHexToIntValue(fcs);
			// Bit 10 of the 11-bit check adds 659 to codeword 9.
			if (((fcsValue >> 10)) == 1)
			{
				returnBarCode[9] = returnBarCode[9] + 659;
			}

			return returnBarCode;
		}
	}
}
