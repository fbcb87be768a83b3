/*
 * Scores candidate masks for a QR symbol held as a square int matrix of 0 and 1, where cells
 * holding -2 are skipped by two of the rules. ShouldMaskTheBit decides, for one of eight patterns,
 * whether a module is inverted. GetPenalty adds four scores, and the lowest total marks the best
 * mask. EncodingSequence pairs a list of encoding modes with a list of byte counts.
 */
using System;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// A mutable struct: copies do not share later reassignments of the two fields, though they do
    /// share the lists themselves.
    /// </summary>
    internal struct EncodingSequence
    {
        private System.Collections.IList encodingType;
        private System.Collections.Generic.List<int> bytesNumber;

        public EncodingSequence(System.Collections.IList mode, System.Collections.Generic.List<int> number)
        {
            encodingType = mode;
            bytesNumber = number;
        }

        public System.Collections.IList EncodingType
        {
            get { return encodingType; }
            set { encodingType = value;}
        }

        public System.Collections.Generic.List<int> BytesNumber
        {
            get { return bytesNumber; }
            set { bytesNumber = value; }
        }
    }

    internal class QRMask
    {
        public const int MinMaskIndex = 0;
        public const int MaxMaskIndex = 7;

        private const int N1 = 3;
        private const int N2 = 3;
        private const int N3 = 40;
        private const int N4 = 10;

        /// <summary>
        /// Inverts a module when the pattern's formula gives zero. Mask 4 at row 3, column 4 gives
        /// 1+1=2, even, so it is masked. Mask 5 needs row·col to be divisible by 6. The default
        /// branch serves mask 7 and any other value.
        /// </summary>
        public static bool ShouldMaskTheBit(int mask, int row, int col)
        {
            int rez;
            switch (mask)
            {
                case 0:
                    rez = (row + col) % 2;
                    break;
                case 1:
                    rez = (row % 2);
                    break;
                case 2:
                    rez = (col % 3);
                    break;
                case 3:
                    rez = ((row + col) % 3);
                    break;
                case 4:
                    rez = (int)(Math.Floor(row / 2d) + Math.Floor(col / 3d)) % 2;
                    break;
                case 5:
                    int k = row * col;
                    rez = (k % 2) + (k % 3);
                    break;
                case 6:
                    k = row * col;
                    rez = ((k % 2) + (k % 3)) % 2;
                    break;
                default:
                    k = row * col;
                    rez = ((k % 3) + ((row + col) % 2)) % 2;
                    break;
            }

            return rez == 0;
        }

        /// <summary>
        /// The lower the total, the better the mask; every rule adds a positive amount for an
        /// unwanted feature.
        /// </summary>
        public static int GetPenalty(int[][] matrix)
        {
            return GetFeature1(matrix) + GetFeature2(matrix) + GetFeature3(matrix) + GetFeature4(matrix);
        }

        private static int GetFeature4(int[][] matrix)
        {
            int ones = 0;
            for (int i = 0; i < matrix.Length; i++)
            {
                for (int j = 0; j < matrix[i].Length; j++)
                {
                    if (matrix[i][j] == 1)
                    {
                        ones++;
                    }
                }
            }
            // Assumes a square matrix: the module count is the row count squared.
            var modulesCount = matrix.Length * matrix.Length;
            var fractionPart = (double)ones / modulesCount;

            // Measures how far the dark share is from 50% in 5% steps, 10 points per step. 60%
            // gives (60−50)/5=2, i.e. 20; 43% gives |−1.4| floored to 1, i.e. 10.
            return (int)Math.Floor(Math.Abs((int)(fractionPart * 100 - 50) / 5d)) * N4;
        }

        /// <summary>
        /// Adds 40 for each 1011101 run, horizontal or vertical, that has four light modules
        /// directly after or before it.
        /// </summary>
        private static int GetFeature3(int[][] matrix)
        {
            int penalty = 0;

            for (int i = 0; i < matrix.Length; i++)
            {
                for (int j = 0; j < matrix[i].Length; j++)
                {
                    if (j + 6 < matrix.Length)
                    {
                        if (matrix[i][j] == 1 &&
                            matrix[i][j+1] == 0 &&
                            matrix[i][j+2] == 1 &&
                            matrix[i][j+3] == 1 &&
                            matrix[i][j+4] == 1 &&
                            matrix[i][j+5] == 0 &&
                            matrix[i][j+6] == 1)
                        {
                            if ((j + 10 < matrix.Length && matrix[i][j + 7] == 0 && matrix[i][j + 8] == 0 &&
                                 matrix[i][j + 9] == 0 && matrix[i][j + 10] == 0) || 
                                (j-4 >= 0 && matrix[i][j-1] == 0 && matrix[i][j-2] == 0 && 
                                 matrix[i][j-3] == 0 && matrix[i][j-4] == 0))
                            {
                                penalty += N3;
                            }
                        }
                    }

                    // Vertical bounds use the row length, which equals the row count only because
                    // the matrix is square.
                    if (i + 6 < matrix[i].Length)
                    {
                        if (matrix[i][j] == 1 &&
                            matrix[i + 1][j] == 0 &&
                            matrix[i + 2][j] == 1 &&
                            matrix[i + 3][j] == 1 &&
                            matrix[i + 4][j] == 1 &&
                            matrix[i + 5][j] == 0 &&
                            matrix[i + 6][j] == 1)
                        {
                            if ((i + 10 < matrix[i].Length && matrix[i + 7][j] == 0 && matrix[i + 8][j] == 0 &&
                                 matrix[i + 9][j] == 0 && matrix[i + 10][j] == 0) ||
                                (i - 4 >= 0 && matrix[i - 1][j] == 0 && matrix[i - 2][j] == 0 &&
                                 matrix[i - 3][j] == 0 && matrix[i - 4][j] == 0))
                            {
                                penalty += N3;
                            }
                        }
                    }

                }
            }

            return penalty;
        }

        /// <summary>
        /// Adds 3 for each 2×2 block of one color. Blocks overlap, so a 3×3 solid area scores 4
        /// blocks, i.e. 12. A -2 in the top-left cell rules the block out, and the equality checks
        /// then cover the other three cells.
        /// </summary>
        private static int GetFeature2(int[][] matrix)
        {
            int result = 0;

            for (int i = 0; i < matrix.Length -1; i++)
            {
                for (int j = 0; j < matrix[i].Length - 1; j++)
                {
                    int currBit = matrix[i][j];
                    if (currBit != -2 &&
                        currBit == matrix[i][j + 1] &&
                        currBit == matrix[i + 1][j] &&
                        currBit == matrix [i + 1][j + 1])
                    {
                        result += N2;
                    }
                }
            }
            return result;
        }

        private static int GetFeature1(int[][] matrix)
        {
            return GetAdjacentSameColorModules(matrix, true) + GetAdjacentSameColorModules(matrix, false);
        }

        /// <summary>
        /// Scores runs of one color along rows, or along columns when isRow is false: reaching 5
        /// adds 3 and each further module adds 1, so a run of 7 scores 5. Cells holding -2 neither
        /// extend nor break a run.
        /// </summary>
        private static int GetAdjacentSameColorModules(int[][] matrix, bool isRow)
        {
            int result = 0;
            int sameColor = 0;
            int currColor = -1;

            for (int i = 0; i < matrix.Length; i++)
            {
                for (int j = 0; j < matrix[i].Length; j++)
                {
                    var bit = isRow ? 
                        matrix[i][j] : 
                        matrix[j][i];

                    if (bit != -2)
                    {
                        if (bit == currColor)
                        {
                            sameColor++;
                            if (sameColor == 5)
                            {
                                result += N1;
                            }
                            else if (sameColor > 5)
                            {
                                result += 1;
                            }
                        }
                        else
                        {
                            sameColor = 1;
                            currColor = bit;
                        }
                    }
                }

                // Resetting the count at each line end keeps runs from carrying over; a matching
                // first bit on the next line then starts again at 1.
                sameColor = 0;
            }

            return result;
        }
    }
}
