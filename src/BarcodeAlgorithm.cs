/*
 * Supplies static helpers that barcode encoders build on: tables from ECI numbers to code page
 * numbers and encoding names, a string of the 256 chars from 0 to 255, base conversion on digit
 * strings, long division on decimal strings, and checks that a code holds only allowed chars or
 * digits. All state is static and filled by the static constructor before first use. The
 * arithmetic helpers work on strings digit by digit, so their values are not limited to the range
 * of an int.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Infragistics.Controls.Barcodes
{
	internal class BarcodeAlgorithm
	{
		public const string NumericChars = "0123456789";

		public const string AlphanumericChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

		/// <summary>
		/// The ratio limits run from 1/1000 up to 1000; casting to double keeps 1/1000 from being
		/// integer division, which would make the lower bound 0.
		/// </summary>
		public const double MinWidthToHeightRatio = 1 / (double)1000;

		public const double MaxWidthToHeightRatio = 1000;

		public const double DefaultAspectRatio = 0.5;

		public const double MinXDimension = 1 / (double)100;

		public const double MaxXDimension = 100;

		public const double DefaultWidthToHeightRatio = 3;

		public const double DefaultXDimension = 0.25;

		/// <summary>
		/// Holds every char from 0 through 255 in order, so AsciiChars[n] == (char)n; it is filled
		/// by the static constructor and, not being readonly, can be reassigned by any caller.
		/// </summary>
		public static string AsciiChars;

		/// <summary>
		/// Maps an ECI number to a Windows code page number; -1 is an extra key with the same code
		/// page as 1. Keys 12, 14, 16, 18, 19 and anything above 30 are absent, so the indexer
		/// throws KeyNotFoundException for them.
		/// </summary>
		public static readonly Dictionary<int, int> CodePageByEci = new Dictionary<int, int>();

		/// <summary>
		/// Uses the same keys as CodePageByEci but holds encoding names; entries 1 and 3 copy
		/// earlier entries, so they stay in step with -1.
		/// </summary>
		public static readonly Dictionary<int, string> EncodingNameByEci = new Dictionary<int, string>();

		static BarcodeAlgorithm()
		{
			CodePageByEci[(-1)] = 28591;
			CodePageByEci[0] = 437;
			CodePageByEci[1] = 28591;
			// ECI 2 and 3 read back the entries for 0 and 1, which works only because those are
			// assigned just above.
			CodePageByEci[2] = CodePageByEci[0];
			CodePageByEci[3] = CodePageByEci[1];
			CodePageByEci[4] = 28592;
			CodePageByEci[5] = 28593;
			CodePageByEci[6] = 28594;
			CodePageByEci[7] = 28595;
			CodePageByEci[8] = 28596;
			CodePageByEci[9] = 28597;
			CodePageByEci[10] = 28598;
			CodePageByEci[11] = 28599;
			CodePageByEci[13] = 874;
			CodePageByEci[15] = 28603;
			CodePageByEci[17] = 28605;
			CodePageByEci[20] = 932;
			CodePageByEci[21] = 1250;
			CodePageByEci[22] = 1251;
			CodePageByEci[23] = 1252;
			CodePageByEci[24] = 1256;
			CodePageByEci[25] = 1201;
			CodePageByEci[26] = 65001;
			CodePageByEci[27] = 20127;
			CodePageByEci[28] = 950;
			CodePageByEci[29] = 936;
			CodePageByEci[30] = 949;
			EncodingNameByEci[(-1)] = "iso-8859-1";
			EncodingNameByEci[0] = "Cp437";
			EncodingNameByEci[1] = EncodingNameByEci[(-1)];
			EncodingNameByEci[2] = "Cp437";
			EncodingNameByEci[3] = EncodingNameByEci[1];
			EncodingNameByEci[4] = "iso-8859-2";
			EncodingNameByEci[5] = "iso-8859-3";
			EncodingNameByEci[6] = "iso-8859-4";
			EncodingNameByEci[7] = "iso-8859-5";
			EncodingNameByEci[8] = "iso-8859-6";
			EncodingNameByEci[9] = "iso-8859-7";
			EncodingNameByEci[10] = "iso-8859-8";
			EncodingNameByEci[11] = "iso-8859-9";
			EncodingNameByEci[13] = "iso-8859-11";
			EncodingNameByEci[15] = "iso-8859-13";
			EncodingNameByEci[17] = "iso-8859-15";
			EncodingNameByEci[20] = "shift_jis";
			EncodingNameByEci[21] = "windows-1250";
			EncodingNameByEci[22] = "windows-1251";
			EncodingNameByEci[23] = "windows-1252";
			EncodingNameByEci[24] = "windows-1256";
			EncodingNameByEci[25] = "utf-16BE";
			EncodingNameByEci[26] = "UTF-8";
			EncodingNameByEci[27] = "ISO646-US";
			EncodingNameByEci[28] = "Big5";
			EncodingNameByEci[29] = "gb2312";
			EncodingNameByEci[30] = "KSC5601";

			int i;

			StringBuilder sb = new StringBuilder();

			for (i = 0; i < 256; i++)
			{
				sb.Append((char)i);
			}

			AsciiChars = sb.ToString();
		}

		/// <summary>
		/// Converts an unsigned digit string from base 'from' to base 'to' (the target base comes
		/// first) and returns upper-case digits with no leading zeros, or "0" for a zero value or
		/// empty text. After upper-casing, chars up to '9' count as 0-9 and others as 10 + (c -
		/// 'A'); nothing is rejected. The value is kept in int arrays of base-'to' digits, so its
		/// length is unlimited.
		/// </summary>
		public static string BaseConvert(int to, string text, int from)
		{
			text = text.ToUpper(CultureInfoHelper.CultureToUse);
			int text_length = text.Length;
			int[] val = new int[text_length];
			int ii = 0;
			// Stores the digits reversed, so val[0] is the least significant one.
			for (int pos = text.Length - 1; pos >= 0; pos--)
			{
				val[ii++] = text[pos] <= '9' ? text[pos] - 48 : 10 + (text[pos] - 65);
			}
			// Allots from/to+1 output places per input digit; the +10 slack leaves room for the
			// carry loops, which write past the place they normalise.
			int places = text_length * (from / to + 1);
			int[] one = new int[places + 10];
			int[] result = new int[places + 10];
			// 'one' holds from^i as base-'to' digits; it starts at 1 and is multiplied by 'from'
			// after each input digit.
			one[0] = 1;
			// Example BaseConvert(16, "255", 10): val = [5,5,2], places = 3; adding 5*1 gives [5];
			// one becomes 10; adding 5*10 gives 55 = 3*16+7, so [7,3]; one becomes 100 = 6*16+4,
			// so [4,6]; adding 2*[4,6] gives [15,15], printed as "FF".
			for (int i = 0; i < text_length; i++)
			{
				for (int k = 0; k < places; k++)
				{
					result[k] = result[k] + one[k] * val[i];
					int placeValue = result[k];
					int j = k;
					// Pushes any place of 'to' or more into the next one until the places are
					// below 'to'; the do-while reduces the current place once even when it is
					// already small.
					do
					{
						int carry = placeValue / to;
						result[j] = placeValue - carry * to;
						j++;
						result[j] = result[j] + carry;
						placeValue = result[j];
					}
					while (placeValue >= to);
				}
				for (int l = 0; l < places; l++)
				{
					one[l] = one[l] * from;
				}
				for (int l = 0; l < places; l++)
				{
					int placeValue = one[l];
					int j = l;
					do
					{
						int carry = placeValue / to;
						one[j] = placeValue - carry * to;
						j++;
						one[j] = one[j] + carry;
						placeValue = one[j];
					}
					while (placeValue >= to);
				}
			}
			StringBuilder item = new StringBuilder();
			bool nonzero = false;
			// Reads from the most significant place down and skips zeros until the first nonzero
			// digit, which drops leading zeros.
			for (int k = places; k >= 0; k--)
			{
				if (result[k] != 0)
				{
					nonzero = true;
				}
				if (nonzero)
				{
					if (result[k] < 10)
					{
						item.Append((char)(result[k] + 48));
					}
					else
					{
						item.Append((char)(result[k] + 65 - 10));
					}
				}
			}
			if (string.IsNullOrEmpty(item.ToString()))
			{
				return "0";
			}
			return item.ToString();
		}

		/// <summary>
		/// Multiplies baseValue powerValue times; a zero or negative power returns 1, and no
		/// overflow check is made.
		/// </summary>
		internal static int Pow(int baseValue, int powerValue)
		{
			int result = 1;
			for (; powerValue > 0; powerValue--)
			{
				result *= baseValue;
			}
			return result;
		}

		/// <summary>
		/// Reverses the lowest 16 bits and drops higher ones: 1 becomes 32768, and 6 (binary 110)
		/// becomes 24576 (bits 14 and 13).
		/// </summary>
		internal static int ReverseInt(int value)
		{
			int reverseValue = 0;
			for (int i = 0; i < 16; i++)
			{
				reverseValue <<= 1;
				reverseValue |= (value & 1);
				value >>= 1;
			}
			return reverseValue;
		}

		/// <summary>
		/// Parses hex digits with no 0x prefix; eight digits with the top bit set wrap to negative,
		/// so "FFFFFFFF" gives -1.
		/// </summary>
		internal static int ConvertHexToIntValue(string value)
		{
			return int.Parse(value, System.Globalization.NumberStyles.HexNumber, CultureInfoHelper.CultureToUse);
		}

		/// <summary>
		/// Both wrappers go through BaseConvert, so they accept digit strings longer than an int
		/// can hold.
		/// </summary>
		internal static string ConvertDecimalToHexValue(string number)
		{
			return BaseConvert(16, number, 10);
		}

		internal static string ConvertHexToDecimalValue(string hex)
		{
			return BaseConvert(10, hex, 16);
		}

		/// <summary>
		/// Returns the remainder of a non-negative decimal string divided by divider, by long
		/// division on the string. It returns empty for a zero divider or an empty number, and the
		/// number itself when it is already below divider. Each pass takes as many leading digits
		/// as divider has, or one more if that prefix is smaller, and replaces them with their
		/// remainder.
		/// </summary>
		public static string GetRemainder(string number, int divider)
		{
			if (divider == 0 || string.IsNullOrEmpty(number))
			{
				return string.Empty;
			}
			int dividerLen = divider.ToString(CultureInfoHelper.CultureToUse).Length;
			if (number.Length < dividerLen || number.Length == dividerLen && int.Parse(number, CultureInfoHelper.CultureToUse) < divider)
			{
				return number;
			}
			string rest;
			// Example GetRemainder("1234", 7): "12" leaves 5, so number is "534"; "53" leaves 4,
			// so "44"; "44" leaves 2, and 2 < 7 returns "2".
			do
			{
				int i = int.Parse(number.Substring(0, dividerLen), CultureInfoHelper.CultureToUse);
				if (i / divider > 0)
				{
					rest = number.Substring(dividerLen);
				}
				else
				{
					// The prefix was below divider, so one more digit is taken; this needs at
					// least dividerLen+1 digits, or Substring throws.
					i = int.Parse(number.Substring(0, dividerLen + 1), CultureInfoHelper.CultureToUse);
					rest = number.Substring(dividerLen + 1);
				}
				number = (i % divider).ToString(CultureInfoHelper.CultureToUse) + rest;
				if (number.Length <= dividerLen && int.Parse(number, CultureInfoHelper.CultureToUse) < divider)
				{
					return number;
				}
			}
			while (!string.IsNullOrEmpty(rest));
			return rest;
		}

		/// <summary>
		/// Returns the quotient of a non-negative decimal string divided by divider, using the same
		/// long division as GetRemainder and appending one quotient chunk per pass. It returns
		/// empty for a zero divider or an empty number, and "0" when the number is below divider.
		/// Example GetDivisor("1234", 7): 12/7, 53/7 and 44/7 append 1, 7 and 6, giving "176".
		/// </summary>
		public static string GetDivisor(string number, int divider)
		{
			if (divider == 0 || string.IsNullOrEmpty(number))
			{
				return string.Empty;
			}
			int dividerLen = divider.ToString(CultureInfoHelper.CultureToUse).Length;
			if (number.Length < dividerLen || number.Length == dividerLen && int.Parse(number, CultureInfoHelper.CultureToUse) < divider)
			{
				return "0";
			}
			StringBuilder divisor = new StringBuilder();
			string rest;
			// Counts how many digits shorter than divider the last remainder was; those places
			// gave no quotient digit and are filled with zeros before the next chunk.
			int shift = 0;
			do
			{
				int i = int.Parse(number.Substring(0, dividerLen), CultureInfoHelper.CultureToUse);
				if (i / divider > 0)
				{
					rest = number.Substring(dividerLen);
					if (shift > 1)
					{
						for (int s = 1; s < shift; s++)
						{
							divisor.Append("0");
						}
					}
				}
				else
				{
					if (shift > 0)
					{
						for (int s = 0; s < shift; s++)
						{
							divisor.Append("0");
						}
						int start = dividerLen + 1;
						i = int.Parse(number.Substring(0, start), CultureInfoHelper.CultureToUse);
						rest = number.Substring(start);
					}
					else
					{
						i = int.Parse(number.Substring(0, dividerLen + 1), CultureInfoHelper.CultureToUse);
						rest = number.Substring(dividerLen + 1);
					}
				}
				divisor.Append((i / divider).ToString());
				int rem = i % divider;
				// Divider 25 with remainder 3 gives shift 1; a remainder as wide as divider gives
				// 0.
				shift = rem.ToString(CultureInfoHelper.CultureToUse).Length == dividerLen ? 0 : dividerLen - rem.ToString(CultureInfoHelper.CultureToUse).Length;
				number = rem.ToString(CultureInfoHelper.CultureToUse) + rest;
				if (number.Length <= dividerLen && int.Parse(number, CultureInfoHelper.CultureToUse) < divider)
				{
					// Appends number.Length + shift - dividerLen trailing zeros for the final
					// short remainder, when that count is positive.
					int rest_len = number.Length + shift - dividerLen;
					if (rest_len <= 0)
					{
						break;
					}
					for (int s = 0; s < rest_len; s++)
					{
						divisor.Append("0");
					}
					break;
				}
			}
			while (!string.IsNullOrEmpty(rest));
			return divisor.ToString();
		}

		/// <summary>
		/// Returns true only when code is nonempty and every char appears in validChars; an empty
		/// code or an empty set gives false. The comparison is exact, so case matters.
		/// </summary>
		public static bool AreCharsValid(string code, string validChars)
		{
			if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(validChars))
			{
				return false;
			}
			for (int i = 0; i < code.Length; i++)
			{
				bool validChar = false;
				for (int j = 0; j < validChars.Length; j++)
				{
					if (code[i].Equals(validChars[j]))
					{
						validChar = true;
						break;
					}
				}
				if (!validChar)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Every byte must equal some byte of validString encoded with the given encoding. Unlike
		/// the string form, an empty dataBytes returns true; validString is re-encoded for each
		/// byte.
		/// </summary>
		internal static bool AreCharsValid(byte[] dataBytes, string validString, Encoding encoding)
		{
			foreach (byte data in dataBytes)
			{
				bool validChar = false;
				foreach (byte single in encoding.GetBytes(validString))
				{
					if (data.Equals(single))
					{
						validChar = true;
						break;
					}
				}
				if (!validChar)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// True only for a code of exactly 'length' chars, all of them '0' to '9'.
		/// </summary>
		public static bool ValidateNumericCodeLength(string code, int length)
		{
			if (string.IsNullOrEmpty(code) || code.Length != length)
			{
				return false;
			}
			return AreCharsValid(code, NumericChars);
		}

		/// <summary>
		/// Counts the run of digits starting at startPos and stops at the first non-digit or the
		/// end; startPos at or past the end gives 0. char.IsDigit also accepts non-ASCII decimal
		/// digits.
		/// </summary>
		public static int CountConsecutiveDigits(string msg, int startPos)
		{
			int length = 0;
			int pos = startPos;
			if (startPos < msg.Length)
			{
				while (char.IsDigit(msg[pos]) && pos < msg.Length)
				{
					length++;
					pos++;
					// The while condition reads msg[pos] before it tests pos, so this break ends
					// the loop before a read past the end.
					if (pos == msg.Length)
					{
						break;
					}
				}
			}
			return length;
		}
	}
}
