using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Markup;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Class with utility functions for GS1 standards
	/// </summary>
	public class Gs1Helper
	{
		#region Members

		internal const int Fnc1Number = -1;

		/// <summary>
		/// The master table of GS1 Application Identifiers (AIs)
		/// The value of the table are the fixed length of each AI and variable if no fixed length is specified
		/// </summary>
		public static readonly Dictionary<int, int> AIs;
		#endregion
		#region Constructor
		static Gs1Helper()
		{
			AIs = new Dictionary<int, int>();

			AIs[0] = 20;
			AIs[1] = 16;
			AIs[2] = 16;
			AIs[10] = Fnc1Number;
			AIs[11] = 8;
			AIs[12] = 8;
			AIs[13] = 8;
			AIs[15] = 8;
			AIs[17] = 8;
			AIs[20] = 4;
			AIs[21] = Fnc1Number;
			AIs[22] = Fnc1Number;
			AIs[240] = Fnc1Number;
			AIs[241] = Fnc1Number;
			AIs[242] = Fnc1Number;
			AIs[250] = Fnc1Number;
			AIs[251] = Fnc1Number;
			AIs[253] = Fnc1Number;
			AIs[254] = Fnc1Number;
			AIs[30] = Fnc1Number;
			for (int i = 3100; i < 3170; i++)
			{
				AIs[i] = 10;
			}
			for (int i = 3200; i < 3380; i++)
			{
				AIs[i] = 10;
			}
			for (int i = 3400; i < 3580; i++)
			{
				AIs[i] = 10;
			}
			for (int i = 3600; i < 3700; i++)
			{
				AIs[i] = 10;
			}
			AIs[37] = Fnc1Number;
			for (int i = 3900; i < 3940; i++)
			{
				AIs[i] = Fnc1Number;
			}
			AIs[400] = Fnc1Number;
			AIs[401] = Fnc1Number;
			AIs[402] = Fnc1Number;
			AIs[403] = Fnc1Number;
			for (int i = 410; i < 416; i++)
			{
				AIs[i] = 16;
			}

			for (int i = 420; i < 427; i++)
			{
				AIs[i] = Fnc1Number;
			}

			AIs[7001] = Fnc1Number;
			AIs[7002] = Fnc1Number;
			AIs[7003] = Fnc1Number;
			for (int i = 7030; i < 7040; i++)
			{
				AIs[i] = Fnc1Number;
			}
			for (int i = 8001; i < 8009; i++)
			{
				AIs[i] = Fnc1Number;
			}
			AIs[8018] = Fnc1Number;
			AIs[8020] = Fnc1Number;
			AIs[8100] = Fnc1Number;
			AIs[8101] = Fnc1Number;
			AIs[8102] = Fnc1Number;
			for (int i = 90; i < 100; i++)
			{
				AIs[i] = Fnc1Number;
			}
		}
		#endregion
		#region Public methods

		/// <summary>
		/// Verify if the text is valid GS1 standard
		/// It checks if for any parenthesis is the matching closing one and other errors in the text
		/// </summary>
		/// <param name="code">The code to be verified</param>
		/// <param name="fnc1">The character to be used for FNC1 character</param>
		/// <returns>
		/// empty string, if the text is not in GS1 format, otherwise the text without parentheses,
		/// with the FNC1 character after each variable length field that is followed by another one
		/// </returns>
		public static string VerifyApplicationIdentifier(string code, char fnc1)
		{
			if (string.IsNullOrEmpty(code))
			{
				return string.Empty;
			}
			if (code.StartsWith("(", StringComparison.CurrentCulture))
			{
				int start = 0;
				string s = "";
				while (start >= 0)
				{
					int closingParenthesis = code.IndexOf(')', start);
					if (closingParenthesis < 0)
					{
						return string.Empty;
					}
					string aiText = code.Substring(start + 1, closingParenthesis - (start + 1));
					if (aiText.Length < 2 || !AreDigits(aiText))
					{
						return string.Empty;
					}
					int currentAI;
					if (!Int32.TryParse(aiText, System.Globalization.NumberStyles.Integer, CultureInfoHelper.CultureToUse, out currentAI) || !Gs1Helper.AIs.ContainsKey(currentAI))
					{
						return string.Empty;
					}
					int aiLength = Gs1Helper.AIs[currentAI];
					if (aiLength == 0)
					{
						return string.Empty;
					}
					start = code.IndexOf('(', closingParenthesis);
					int to = start < 0 ? code.Length : start;
					s = s + aiText + code.Substring(closingParenthesis + 1, to - (closingParenthesis + 1));
					if (aiLength < 0)
					{
						if (start >= 0)
						{
							s = s + fnc1;
						}
					}
					else if (to - closingParenthesis - 1 + aiText.Length != aiLength)
					{
						return string.Empty;
					}
				}
				return s;
			}
			return string.Empty;
		}
		private static bool AreDigits(string aiText)
		{
			for (int i = 0; i < aiText.Length; i++)
			{
				if (!char.IsDigit(aiText[i]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Generates the check digit for the provided code text
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		public static string GenerateCheckDigit(string code)
		{
			if (string.IsNullOrEmpty(code))
			{
				return string.Empty;
			}
			int sum = 0;
			int weightEven, weightOdd;
			if (code.Length % 2 != 0) //for odd number of codes it's 3 - 1
			{
				weightEven = 3;
				weightOdd = 1;
			}
			else//for even number of codes it's 1 - 3
			{
				weightEven = 1;
				weightOdd = 3;
			}
			for (int i = 0; i < code.Length; i++)
			{
				int digit = code[i] - '0';
				if (i % 2 == 0)
				{
					sum += weightEven * digit;
				}
				else
				{
					sum += weightOdd * digit;
				}
			}
			int controlDigit = 0;
			while ((sum + controlDigit) % 10 != 0)
			{
				controlDigit++;
			}
			return controlDigit.ToString(CultureInfoHelper.CultureToUse);
		}
		#endregion
	}
}
