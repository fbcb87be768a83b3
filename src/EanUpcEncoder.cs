/*
 * Shortens a 12-digit code that begins with '0' into a compact code by dropping runs of zeros, and
 * maps a digit to its bar pattern, using '0' in place of any non-digit.
 */
namespace Infragistics.Controls.Barcodes
{
    using System;
    using System.Text;

    internal class EanUpcEncoder
    {
        public static string EncodeGtin12ToUpcECode(string code)
        {
            // Null, empty, a length other than 12 or a first character other than '0' all return
            // an empty string.
            if (string.IsNullOrEmpty(code) || code.Length != 12 || code.StartsWith("0", StringComparison.CurrentCulture) == false)
            {
                return string.Empty;
            }

            StringBuilder upcEbuilder = new StringBuilder();
            upcEbuilder.Append(code[0]);
            // The four checks are independent, so every one that matches appends its digits. For
            // 012000000345 only the third matches, giving 01203405.
            if (code[10] >= '5' && code.Substring(6, 4).Equals("0000") && code[5] != '0')
            {
                upcEbuilder.Append(code.Substring(1, 5));
                upcEbuilder.Append(code[10]);
            }

            if (code.Substring(5, 5).Equals("00000") && code[4] != '0')
            {
                upcEbuilder.Append(code.Substring(1, 4));
                upcEbuilder.Append(code[10]);
                upcEbuilder.Append('4');
            }

            if (code.Substring(3, 5).Equals("00000") || code.Substring(3, 5).Equals("10000") || code.Substring(3, 5).Equals("20000"))
            {
                upcEbuilder.Append(code.Substring(1, 2));
                upcEbuilder.Append(code.Substring(8, 3));
                upcEbuilder.Append(code[3]);
            }

            if (code[3] >= '3' && code.Substring(4, 5) == "00000")
            {
                upcEbuilder.Append(code.Substring(1, 3));
                upcEbuilder.Append(code.Substring(9, 2));
                upcEbuilder.Append('3');
            }

            // The last character is appended unchanged, even when no check matched.
            upcEbuilder.Append(code[11]);

            return upcEbuilder.ToString();
        }

        public static byte[] GetUpcBars(char input)
        {
            if (char.IsDigit(input) == false)
            {
                input = '0';
            }

            return EanUpcAlgorithm.UpcChars[input];
        }
    }
}
