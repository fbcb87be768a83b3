/*
 * Computes a Royal Mail check character from tables keyed by the 36 characters in
 * ValidRoyalMailChars. GenerateCheckSum adds the tens digits and the units digits of each
 * character's ErrorCheckTable value, reduces both sums modulo 6, joins them into a two-digit
 * number and looks up the character with that value. RoyalMailChars maps each of these characters,
 * plus '(' and ')', to a byte sequence.
 */
using System.Collections.Generic;
using System.Windows;


namespace Infragistics.Controls.Barcodes
{
    internal class RoyalMailAlgorithm : BarcodeAlgorithm
    {
        public const string ValidRoyalMailChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        public const int TopQuietZone = 1;
        public const int BottomQuietZone = 1;

        /// <summary>
        /// The values pair every row digit 0 to 5 with every column digit 0 to 5, each pair once,
        /// so every reduced sum maps back to exactly one character.
        /// </summary>
        private static readonly Dictionary<char, int> ErrorCheckTable;
        public static readonly Dictionary<char, byte[]> RoyalMailChars;

        static RoyalMailAlgorithm()
        {
            ErrorCheckTable = new Dictionary<char, int>();
            ErrorCheckTable['0'] = 11;
            ErrorCheckTable['1'] = 12;
            ErrorCheckTable['2'] = 13;
            ErrorCheckTable['3'] = 14;
            ErrorCheckTable['4'] = 15;
            ErrorCheckTable['5'] = 10;
            ErrorCheckTable['6'] = 21;
            ErrorCheckTable['7'] = 22;
            ErrorCheckTable['8'] = 23;
            ErrorCheckTable['9'] = 24;
            ErrorCheckTable['A'] = 25;
            ErrorCheckTable['B'] = 20;
            ErrorCheckTable['C'] = 31;
            ErrorCheckTable['D'] = 32;
            ErrorCheckTable['E'] = 33;
            ErrorCheckTable['F'] = 34;
            ErrorCheckTable['G'] = 35;
            ErrorCheckTable['H'] = 30;
            ErrorCheckTable['I'] = 41;
            ErrorCheckTable['J'] = 42;
            ErrorCheckTable['K'] = 43;
            ErrorCheckTable['L'] = 44;
            ErrorCheckTable['M'] = 45;
            ErrorCheckTable['N'] = 40;
            ErrorCheckTable['O'] = 51;
            ErrorCheckTable['P'] = 52;
            ErrorCheckTable['Q'] = 53;
            ErrorCheckTable['R'] = 54;
            ErrorCheckTable['S'] = 55;
            ErrorCheckTable['T'] = 50;
            ErrorCheckTable['U'] = 01;
            ErrorCheckTable['V'] = 02;
            ErrorCheckTable['W'] = 03;
            ErrorCheckTable['X'] = 04;
            ErrorCheckTable['Y'] = 05;
            ErrorCheckTable['Z'] = 00;

            // Letters and digits get four entries each; '(' and ')' get one entry and have no
            // ErrorCheckTable value.
            RoyalMailChars = new Dictionary<char, byte[]>();
            RoyalMailChars['0'] = new byte[] {1, 1, 4, 4};
            RoyalMailChars['1'] = new byte[] {1, 3, 2, 4};
            RoyalMailChars['2'] = new byte[] {1, 3, 4, 2};
            RoyalMailChars['3'] = new byte[] {3, 1, 2, 4};
            RoyalMailChars['4'] = new byte[] {3, 1, 4, 2};
            RoyalMailChars['5'] = new byte[] {3, 3, 2, 2};
            RoyalMailChars['6'] = new byte[] {1, 2, 3, 4};
            RoyalMailChars['7'] = new byte[] {1, 4, 1, 4};
            RoyalMailChars['8'] = new byte[] {1, 4, 3, 2};
            RoyalMailChars['9'] = new byte[] {3, 2, 1, 4};
            RoyalMailChars['A'] = new byte[] {3, 2, 3, 2};
            RoyalMailChars['B'] = new byte[] {3, 4, 1, 2};
            RoyalMailChars['C'] = new byte[] {1, 2, 4, 3};
            RoyalMailChars['D'] = new byte[] {1, 4, 2, 3};
            RoyalMailChars['E'] = new byte[] {1, 4, 4, 1};
            RoyalMailChars['F'] = new byte[] {3, 2, 2, 3};
            RoyalMailChars['G'] = new byte[] {3, 2, 4, 1};
            RoyalMailChars['H'] = new byte[] {3, 4, 2, 1};
            RoyalMailChars['I'] = new byte[] {2, 1, 3, 4};
            RoyalMailChars['J'] = new byte[] {2, 3, 1, 4};
            RoyalMailChars['K'] = new byte[] {2, 3, 3, 2};
            RoyalMailChars['L'] = new byte[] {4, 1, 1, 4};
            RoyalMailChars['M'] = new byte[] {4, 1, 3, 2};
            RoyalMailChars['N'] = new byte[] {4, 3, 1, 2};
            RoyalMailChars['O'] = new byte[] {2, 1, 4, 3};
            RoyalMailChars['P'] = new byte[] {2, 3, 2, 3};
            RoyalMailChars['Q'] = new byte[] {2, 3, 4, 1};
            RoyalMailChars['R'] = new byte[] {4, 1, 2, 3};
            RoyalMailChars['S'] = new byte[] {4, 1, 4, 1};
            RoyalMailChars['T'] = new byte[] {4, 3, 2, 1};
            RoyalMailChars['U'] = new byte[] {2, 2, 3, 3};
            RoyalMailChars['V'] = new byte[] {2, 4, 1, 3};
            RoyalMailChars['W'] = new byte[] {2, 4, 3, 1};
            RoyalMailChars['X'] = new byte[] {4, 2, 1, 3};
            RoyalMailChars['Y'] = new byte[] {4, 2, 3, 1};
            RoyalMailChars['Z'] = new byte[] {4, 4, 1, 1};
            RoyalMailChars['('] = new byte[] {2};
            RoyalMailChars[')'] = new byte[] {4};
        }

        /// <summary>
        /// Example: "AB" gives A = 25 and B = 20, so row 2 + 2 = 4 and column 5 + 0 = 5, value 45,
        /// which is 'M'. An empty code gives 00, which is 'Z'. A character missing from
        /// ErrorCheckTable, such as a lowercase letter or a bracket, makes the lookup throw
        /// KeyNotFoundException.
        /// </summary>
        public static char GenerateCheckSum(string code)
        {
            // at first takes row&col
            var row = 0;
            var col = 0;
            for (var i = 0; i < code.Length; i++)
            {
                row += GetRow(code[i]);
                col += GetCol(code[i]);
            }
            // Reducing modulo 6 keeps both digits in the 0 to 5 range the table covers.
            row = row%6;
            col = col%6;
            var value = row*10 + col;
            return GetCheckSum(value);
        }

        /// <summary>
        /// Takes the check sum checksum by value
        /// </summary>
        /// <param name="p">value</param>
        /// <returns>check sum</returns>
        private static char GetCheckSum(int p)
        {
            // Searches in ValidRoyalMailChars order; the blank fallback is reached only for values
            // outside the table, which GenerateCheckSum does not produce.
            for (var i = 0; i < ValidRoyalMailChars.Length; i++)
                if (ErrorCheckTable[ValidRoyalMailChars[i]] == p)
                    return ValidRoyalMailChars[i];
            return ' ';
        }

        private static int GetRow(char p)
        {
            // Tens digit of the table value, used as the row; for 'K' (43) this is 4.
            return ErrorCheckTable[p]/10;
        }

        private static int GetCol(char p)
        {
            // Units digit, used as the column; for 'K' (43) this is 3.
            return ErrorCheckTable[p]%10;
        }
    }
}
