/*
 * Computes a BCH check value as the remainder of binary polynomial division of data by polynom.
 */
namespace Infragistics.Controls.Barcodes
{
    #region Bch class

    internal class Bch
    {
        public static int GetBchCode(int data, int polynom)
        {
            int length = GetMostSignificantBitSet(polynom);
            // Shifts by the degree so the remainder fits below it. For example, with data 1 and
            // polynom 7, 1 becomes 4, and 4 XOR 7 gives 3.
            data <<= (length - 1);
            while (GetMostSignificantBitSet(data) >= length)
                data ^= (polynom << (GetMostSignificantBitSet(data) - length));
            return data;
        }

        private static int GetMostSignificantBitSet(int data)
        {
            uint u = (uint)data;

            int highest = 0;
            while (u != 0)
            {
                u >>= 1;
                highest++;
            }
            return highest;
        }
    }

    #endregion //Bch class
}
