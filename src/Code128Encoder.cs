using System;
namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Handles converting input to Code 128 Code/Text pairs
	/// </summary>
	internal class Code128Encoder
	{
		/// <summary>
		/// Verify if code needs to be prefixed with the FNC1 value
		/// </summary>
		/// <param name="code">Input code</param>
		/// <param name="type">Code128 variant</param>
		/// <returns>Verified/Prefixed code</returns>
		public static string VerifyUccValue( string code, Code128CodeType type )
		{
			if ( type != Code128CodeType.Ucc )
				return code;
			return Gs1Helper.VerifyApplicationIdentifier( code, Code128Algorithm.Fnc1 );
		}

		/// <summary>
		/// Convert a string of text to a string of codes.
		/// </summary>
		/// <param name="code"></param>
		/// <param name="ucc">true if the code needs to be filtered for high ASCII</param>
		/// <returns>converted string of Code128 codes</returns>
		public static string ConvertCode(string code,
			bool ucc)
		{
			string resultString = "";

			// if we get an empty string we just return the Start B character
			int codeLength = code.Length;
			if (codeLength == 0)
			{
				resultString += Code128Algorithm.StartB;
				if (ucc)
					resultString += Code128Algorithm.Fnc1Index;
				return resultString;
			}

			// if anyone of the chars has code not in the range [0; 127] we return an empty string
			if (!AreCharsValidForCode128(code))
				return String.Empty;

			char c = code[0];

			// currentCode represents the current character code
			// it will be updated within the different process methods
			char currentCode = Code128Algorithm.StartB; // Start B
			int codeIndex = 0;

			if (AreDigitsNext(code, codeIndex, 2))
			{
				// Use table C to encode next two digits
				currentCode = Code128Algorithm.StartC;

				resultString += currentCode;

				if (ucc)
					resultString += Code128Algorithm.Fnc1Index;

				ConvertDigitsForSetC(code, ref resultString, ref codeIndex, 2);
			}
			else if (c < 32)
			{
				// Use table A (Shift A) to encode control characters
				currentCode = Code128Algorithm.StartA;

				resultString += currentCode;

				if (ucc)
					resultString += Code128Algorithm.Fnc1Index;

				resultString += Code128Algorithm.ConvertToSymbolValue(c, currentCode);
				codeIndex++;
			}
			else
			{
				// Use table B (Shift B)
				resultString += Code128Algorithm.StartB;

				if (ucc || (c == Code128Algorithm.Fnc1))
					resultString += Code128Algorithm.Fnc1Index;

				if (c != Code128Algorithm.Fnc1)
					resultString += Code128Algorithm.ConvertToSymbolValue(c, currentCode);
				codeIndex++;
			}

			while (codeIndex < codeLength)
			{
				// process the current code according to currentCode
				switch (currentCode)
				{
					case Code128Algorithm.StartA: // In table A
						ProcessCurrentCodeA(code, ref resultString, ref c, ref currentCode, ref codeIndex);
						break;
					case Code128Algorithm.StartB: // In table B
						ProcessCurrentCodeB(code, ref resultString, ref c, ref currentCode, ref codeIndex);
						break;
					case Code128Algorithm.StartC: // In table C
						ProcessCurrentCodeC(code, ref resultString, ref c, ref currentCode, ref codeIndex);
						break;
				}
			}

			return resultString;
		}

		public static string GetHumanReadableUccEan(string code)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			string PaddingStr = Code128Algorithm.Fnc1.ToString();

			while (true)
			{
				// Remove leading Digit Separators.
				if (code.StartsWith(PaddingStr, StringComparison.CurrentCulture))
				{
					code = code.Substring(1);
					continue;
				}

				int digitNum = 0;
				int aiLength = 0;
				for (int l = 2; l < 5; l++)
				{
					if (code.Length < l)
						break;

					int ai = Int32.Parse(code.Substring(0, l), CultureInfoHelper.CultureToUse);
					if (Gs1Helper.AIs.ContainsKey(ai))
					{
						digitNum = Gs1Helper.AIs[ai];
						if (digitNum != 0)
						{
							aiLength = l;
							break;
						}
					}
				}

				if (digitNum == 0 || aiLength == 0)
					break;

				sb.Append('(').Append(code.Substring(0, aiLength)).Append(')');
				code = code.Substring(aiLength);

				if (digitNum > 0)
				{
					// Fixed length. Add fixed length field.
					digitNum -= aiLength;
					if (code.Length <= digitNum)
					{
						break;
					}
					sb.Append(RemoveFnc1(code.Substring(0, digitNum)));
					code = code.Substring(digitNum);
				}
				else
				{
					// Variable length. Find separator.
					int separatorPos = code.IndexOf(Code128Algorithm.Fnc1);
					if (separatorPos < 0)
						break;

					sb.Append(code.Substring(0, separatorPos));
					code = code.Substring(separatorPos + 1);
				}
			}

			sb.Append(RemoveFnc1(code));
			return sb.ToString();
		}

		/// <summary>
		/// A utility method which removes the FNC1 from the input code.
		/// </summary>
		/// <param name="code">The input code.</param>
		/// <returns>A string which does not contain the FNC1.</returns>
		public static string RemoveFnc1(string code)
		{
			int length = code.Length;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			for (int i = 0; i < length; i++)
			{
				char c = code[i];
				if (c >= ' ' && c <= '~')
					sb.Append(c.ToString());
			}

			return sb.ToString();
		}

		/// <summary>
		/// Encodes the input using Code128C
		/// </summary>
		/// <param name="code"></param>
		/// <param name="res"></param>
		/// <param name="c"></param>
		/// <param name="currentCode"></param>
		/// <param name="index"></param>
		private static void ProcessCurrentCodeC(string code, ref string res, ref char c, ref char currentCode, ref int index)
		{
			if (AreDigitsNext(code, index, 2))
			{
				ConvertDigitsForSetC(code, ref res, ref index, 2);
			}
			else
			{
				// get the next character
				c = code[index++];
				if (c == Code128Algorithm.Fnc1)
				{
					res += Code128Algorithm.Fnc1Index;
					return;
				}
				else if (c < 32)
				{
					// change the current code to A
					currentCode = Code128Algorithm.StartA;
					res += Code128Algorithm.CodeBCtoA;
				}
				else
				{
					// change the current code to B
					currentCode = Code128Algorithm.StartB;
					res += Code128Algorithm.CodeACtoB; // Code B
				}

				res += Code128Algorithm.ConvertToSymbolValue(c, currentCode);
			}
		}

		/// <summary>
		/// Encodes the input using Code128B
		/// </summary>
		/// <param name="code"></param>
		/// <param name="res"></param>
		/// <param name="c"></param>
		/// <param name="currentCode"></param>
		/// <param name="index"></param>
		private static void ProcessCurrentCodeB(string code, ref string res, ref char c, ref char currentCode, ref int index)
		{
			if (AreDigitsNext(code, index, 4))
			{
				currentCode = Code128Algorithm.StartC;
				res += Code128Algorithm.CodeABtoC;

				// get 4 digits and pack them
				ConvertDigitsForSetC(code, ref res, ref index, 4);
			}
			else
			{
				// get the next character
				c = code[index++];
				if (c == Code128Algorithm.Fnc1)
				{
					res += Code128Algorithm.Fnc1Index;
					return;
				}
				else if (c < 32)
				{
					// change the current code to A
					currentCode = Code128Algorithm.StartA;
					res += Code128Algorithm.CodeBCtoA;
				}

				res += Code128Algorithm.ConvertToSymbolValue(c, currentCode);
			}
		}

		/// <summary>
		/// Encodes the input using Code128A
		/// </summary>
		/// <param name="code"></param>
		/// <param name="res"></param>
		/// <param name="c"></param>
		/// <param name="currentCode"></param>
		/// <param name="index"></param>
		private static void ProcessCurrentCodeA(string code, ref string res, ref char c, ref char currentCode, ref int index)
		{
			if (AreDigitsNext(code, index, 4))
			{
				currentCode = Code128Algorithm.StartC;
				res += Code128Algorithm.CodeABtoC;

				// get 4 digits and pack them
				ConvertDigitsForSetC(code, ref res, ref index, 4);
			}
			else
			{
				// get the next character
				c = code[index++];
				if (c == Code128Algorithm.Fnc1)
				{
					res += Code128Algorithm.Fnc1Index;
					return;
				}
				else if (c > Code128Algorithm.CodeASwitchCharacter)
				{
					// change the current code to B
					currentCode = Code128Algorithm.StartB;
					res += Code128Algorithm.CodeACtoB;
				}

				res += Code128Algorithm.ConvertToSymbolValue(c, currentCode);
			}
		}

		/// <summary>
		/// Converts the next 2 or 4 characters to valid codes from set C
		/// </summary>
		/// <param name="code"></param>
		/// <param name="res"></param>
		/// <param name="index"></param>
		/// <param name="digitNum">The number of digits to be converted, either 2 or 4</param>
		private static void ConvertDigitsForSetC(string code, ref string res, ref int index, int digitNum)
		{
			// PackCodeDigits returns the new index and the packed result in a string
			// the new index is converted to char and placed in the first position
			// all subsequent chars are coded digits
			string packedDigits = PackCodeDigits(code, index, digitNum);
			index += packedDigits[0];
			res += packedDigits.Substring(1);
		}

		/// <summary>
		/// Checks if the all characters in the code input are in the 0-127 range accepted by Code128
		/// </summary>
		/// <param name="code">The input</param>
		/// <returns>false if a char with ascii above 127 is found</returns>
		private static bool AreCharsValidForCode128(string code)
		{
			char curChar = '\0';
			for (int i = 0; i < code.Length; i++)
			{
				curChar = code[i];
				if (curChar > 127 && curChar != Code128Algorithm.Fnc1)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Packs two digits to one character
		/// </summary>
		/// <param name="code">string where the packer two digits reside</param>
		/// <param name="textIndex">starting position in the string code</param>
		/// <param name="digitsNum">the number of digits to pack</param>
		/// <returns>the packed result as string. The first char of the result 
		///holds the new textIndex value</returns>
		private static string PackCodeDigits(string code, int textIndex, int digitsNum)
		{
			System.Text.StringBuilder res = new System.Text.StringBuilder();
			int startIndex = textIndex;

			while (digitsNum > 0)
			{
				if (code[textIndex] == Code128Algorithm.Fnc1)
				{
					// Wildcard character, just append and accept it
					res.Append(Code128Algorithm.Fnc1Index);
					textIndex++;
				}
				else
				{
					digitsNum -= 2;
					int firstDigit = code[textIndex++] - '0';
					int secondDigit = code[textIndex++] - '0';
					res.Append((char)(firstDigit * 10 + secondDigit));
				}
			}

			// First char is difference
			res.Insert(0, ((char)(textIndex - startIndex)).ToString());

			return res.ToString();
		}

		/// <summary>
		/// Test if a count of digits are preceded by the current code index
		/// </summary>
		/// <param name="code">The Code128 input</param>
		/// <param name="codeIndex">Current code index</param>
		/// <param name="digitsNum">Desired count of digits</param>
		/// <returns>True if the count of digits are indeed next, ignoring FNC1's, otherwise false.</returns>
		private static bool AreDigitsNext(string code, int codeIndex, int digitsNum)
		{
			int codeLength = code.Length;

			// Check if we have 2 valid digits in a row. 
			// Ignore "Wildcard" delimiters

			while (codeIndex < codeLength && digitsNum > 0)
			{
				if (code[codeIndex] == Code128Algorithm.Fnc1)
				{
					// Always move forward. We do not need counter
					// because the value is fixed by the specification.
					codeIndex++;
					continue;
				}

				int wantDigits = Math.Min(2, digitsNum);
				if (codeIndex + wantDigits > codeLength)
					return false;

				while (wantDigits-- > 0)
				{
					char c = code[codeIndex++];
					if (c < '0' || c > '9')
						return false;

					digitsNum--;
				}
			}
			return (digitsNum == 0);
		}
	}
}
