using System;
using System.Text;
#if WPF_ENV
#endif

namespace Infragistics.Controls.Barcodes
{
    #region Gs1DataBarEncoder

    /// <summary>
    /// This is an encoder class for gs1 databar expanded symbology
    /// </summary>
    internal class Gs1DataBarEncoder
    {
        private const int SegmentsPerRow = 4;

        private bool errorOccurred = false;

        private int expandedStackedRows = 1;

        /// <summary>
        /// Gets or sets the number of segments in the expanded code.
        /// </summary>
        public int Segments { get; private set; }

        /// <summary>
        /// Gets or sets the total number of stacked rows when symbol type is stacked.
        /// </summary>
        public int ExpandedStackedRows
        {
            get
            {
                return expandedStackedRows;
            }
            private set
            {
                int val = value;
                if (val < 1)
                    val = 1;
                if (val > 11)
                    val = 11;
                expandedStackedRows = val;
            }
        }

        /// <summary>
        /// Encode the data in the specified code.
        /// Each element of the array contains either the types of bars to draw or non bars to draw.
        /// </summary>
        /// <param name="code">
        /// The text with the data to encode.
        /// </param>
        public byte[][] EncodeRssExtended(string code)
        {
            byte[][] rgWidths = new byte[12][];

            int[][] iPattens = new int[][] {
                new int[] { +1, -1, 0, 0, 0, 0, 0, 0, 0, 0, 0},
                new int[] { +1, -2, +2, 0, 0, 0, 0, 0, 0, 0, 0},
                new int[] { +1, -3, +2, -4, 0, 0, 0, 0, 0, 0, 0},
                new int[] { +1, -5, +2, -4, +3, 0, 0, 0, 0, 0, 0},
                new int[] { +1, -5, +2, -4, +4, -6, 0, 0, 0, 0, 0},
                new int[] { +1, -5, +2, -4, +5, -6, +6, 0, 0, 0, 0},
                new int[] { +1, -1, +2, -2, +3, -3, +4, -4, 0, 0, 0},
                new int[] { +1, -1, +2, -2, +3, -3, +4, -5, +5, 0, 0},
                new int[] { +1, -1, +2, -2, +3, -3, +4, -5, +6, -6, 0},
                new int[] { +1, -1, +2, -2, +3, -4, +4, -5, +5, -6, +6}
            };

            errorOccurred = false;
            int chkData;
            int subtotal = 0;        // Sum of all symbol characters
            int weight = 0;

            if ((chkData = Check2dData(code)) >= 0)
            {
                String errorMsg = (SR.GetString("InvalidCharacter").Replace("{0}", code[chkData].ToString()).Replace("{1}", "all ASCII characters."));
                ArgumentException argumentException = new ArgumentException(errorMsg);
                throw argumentException;
            }

            if ((chkData = IsSymbolSepatator(code)) >= 0)
            {
                String errorMsg = (SR.GetString("InvalidCharacter").Replace("{0}", code[chkData].ToString()).Replace("{1}", "all ASCII characters."));
                ArgumentException argumentException = new ArgumentException(errorMsg);
                throw argumentException;
            }

            string szData = code + '\0';

            byte[] rgBits = new byte[36];
            int lDataLen;

            if ((lDataLen = Pack(szData, rgBits)) < 0 || errorOccurred)
            {
                string errorMsg = SR.GetString("EncodingError");
                ArgumentException argumentException = new ArgumentException(errorMsg);
                throw argumentException;
            }

            if ((rgBits[0] & 0x40) == 0x40)
            {
                rgBits[0] |= (byte)((((lDataLen + 1) & 1) << 5) + ((lDataLen > 13 ? 1 : 0) << 4));
            }
            // Encodable prefix #2
            if ((rgBits[0] & 0x60) == 0x00)
            {
                rgBits[0] |= (byte)((((lDataLen + 1) & 1) << 4) + ((lDataLen > 13 ? 1 : 0) << 3));
            }
            // Encodable prefix #3 (moving barcode AI 01)
            if ((rgBits[0] & 0x71) == 0x30)
            {
                rgBits[0] |= (byte)((((lDataLen + 1) & 1) << 1) + (lDataLen > 13 ? 1 : 0));
            }

            int irow = (lDataLen - 2) / 2;

            for (int i = 0; i < ((lDataLen + 2) / 2); i++)
            {
                #region indexing the proper patterns according to existing rows
                int finder = iPattens[irow][i];
                int finderSlot = ((finder) >= 0 ? (finder) * 2 : ((-finder) * 2 + 1));
                #endregion

                #region segment change
                if (rgWidths[i] == null)
                {
                    rgWidths[i] = new byte[42];  //seg *13+3
                }
                #endregion
                if (i > 0)
                {
                    weight = Gs1DataBarAlgorithm.PairWeights[2 * (finderSlot - 2)];
                    int value = GetVal12(rgBits, (i * 2 - 1));

                    subtotal = SymbolCharPat(ref rgWidths[i], 0, value, subtotal, weight, true);

                }

                #region finder patterns
                if (finder < 0)
                {
                    rgWidths[i][12] = Gs1DataBarAlgorithm.Finders[-finder - 1][0];
                    rgWidths[i][11] = Gs1DataBarAlgorithm.Finders[-finder - 1][1];
                    rgWidths[i][10] = Gs1DataBarAlgorithm.Finders[-finder - 1][2];
                    rgWidths[i][9] = 1;
                    rgWidths[i][8] = 1;
                }
                else
                {
                    rgWidths[i][8] = Gs1DataBarAlgorithm.Finders[finder - 1][0];
                    rgWidths[i][9] = Gs1DataBarAlgorithm.Finders[finder - 1][1];
                    rgWidths[i][10] = Gs1DataBarAlgorithm.Finders[finder - 1][2];
                    rgWidths[i][11] = 1;
                    rgWidths[i][12] = 1;
                }
                #endregion


                if (lDataLen > (i * 2))//segment character 13~15
                {
                    weight = Gs1DataBarAlgorithm.PairWeights[2 * (finderSlot - 2) + 1];
                    int value = GetVal12(rgBits, i * 2);

                    subtotal = SymbolCharPat(ref rgWidths[i], 13, value, subtotal, weight, false);
                }
            }
            SymbolCharPat(ref rgWidths[0], 0, (lDataLen - 3) * 211 + subtotal, 0, weight, true);
            this.Segments = lDataLen + 1;
            this.ExpandedStackedRows = this.Segments / SegmentsPerRow + (this.Segments % SegmentsPerRow > 0 ? 1 : 0);
            return rgWidths;
        }

        /// <summary>
        /// Gets the types of bars necessary to represent the specified <paramref name="code"/>.
        /// </summary>
        /// <param name="code">
        /// The data to encode.
        /// </param>
        /// <returns>An array of byte types with the widths of bars and non bars.</returns>
        public static byte[] EncodeRssLimited(string code)
        {

            byte[] widths = new byte[42];
            double val = double.Parse(code, CultureInfoHelper.CultureToUse);

            long charvalue = (long)(val / 2013571);

            long restvalue = charvalue;

            int index;
            for (index = 0; restvalue >= Gs1DataBarAlgorithm.Table267[index + 5]; restvalue -= Gs1DataBarAlgorithm.Table267[index + 5], index += 6) ;

            int groups = Gs1DataBarAlgorithm.Table267[index];
            int oddness = Gs1DataBarAlgorithm.Table267[index + 1];
            long remainder = restvalue / Gs1DataBarAlgorithm.Table267[index + 4];
            long widthToEncode = remainder;

            byte[] rgBarWidths = Gs1DataBarAlgorithm.CalculateBarsWidths(widthToEncode, groups, 7, oddness, true);

            int subsum = 0;

            // Calculate widths for the first square character set
            for (int i = 0; i < 7; i++)
            {
                widths[i * 2] = rgBarWidths[i];
                subsum += Gs1DataBarAlgorithm.LeftWeights[i * 2] * rgBarWidths[i];
                subsum = subsum % 89;
            }

            remainder = restvalue - Gs1DataBarAlgorithm.Table267[index + 4] * remainder;

            groups = Gs1DataBarAlgorithm.Table267[index + 2];
            oddness = Gs1DataBarAlgorithm.Table267[index + 3];

            rgBarWidths = Gs1DataBarAlgorithm.CalculateBarsWidths(remainder, groups, 7, oddness, false);

            // Calculate widths for the second square character set
            for (int i = 0; i < 7; i++)
            {
                widths[i * 2 + 1] = rgBarWidths[i];
                subsum += Gs1DataBarAlgorithm.LeftWeights[i * 2 + 1] * rgBarWidths[i];
                subsum = subsum % 89;
            }

            // Calculate the widths of bars that represent the right character set of a limited code.
            restvalue = (long)(val - charvalue * 2013571.0);

            for (index = 0; restvalue >= Gs1DataBarAlgorithm.Table267[index + 5]; restvalue -= Gs1DataBarAlgorithm.Table267[index + 5], index += 6) ;

            groups = Gs1DataBarAlgorithm.Table267[index];
            oddness = Gs1DataBarAlgorithm.Table267[index + 1];
            widthToEncode = remainder = restvalue / Gs1DataBarAlgorithm.Table267[index + 4];

            rgBarWidths = Gs1DataBarAlgorithm.CalculateBarsWidths(widthToEncode, groups, 7, oddness, true);

            for (int i = 0; i < 7; i++)
            {
                widths[i * 2 + 28] = rgBarWidths[i];
                subsum += Gs1DataBarAlgorithm.RightWeights[i * 2] * rgBarWidths[i];
                subsum = subsum % 89;
            }
            remainder = restvalue - Gs1DataBarAlgorithm.Table267[index + 4] * remainder;
            groups = Gs1DataBarAlgorithm.Table267[index + 2];
            oddness = Gs1DataBarAlgorithm.Table267[index + 3];

            rgBarWidths = Gs1DataBarAlgorithm.CalculateBarsWidths(remainder, groups, 7, oddness, false);

            for (int i = 0; i < 7; i++)
            {
                widths[i * 2 + 1 + 28] = rgBarWidths[i];
                subsum += Gs1DataBarAlgorithm.RightWeights[i * 2 + 1] * rgBarWidths[i];
                subsum = subsum % 89;
            }
            // The checksum pattern sits between the left and the right character sets.
            for (int i = 0; i < 14; i++)
            {
                widths[14 + i] = Gs1DataBarAlgorithm.LimitedCheckPattern[subsum * 14 + i];
            }
            return widths;
        }

        /// <summary>
        /// Gets the types of bars necessary to represent the specified <paramref name="code"/>.
        /// </summary>
        /// <param name="code">
        /// The data to encode.
        /// </param>
        /// <returns>An array of byte types with the widths of bars and non bars.</returns>
        public static byte[] EncodeRss14(string code)
        {
            int checkSumProd = 0;
            int[] odds = { 10, 7, 5, 2, 4, 336, 8, 5, 7, 4, 20, 700, 6, 3, 9, 6, 48, 480, 4, 1, 11, 8, 81, 81 };
            int[] evens = { 12, 8, 4, 1, 1, 161, 10, 6, 6, 3, 10, 800, 8, 4, 8, 5, 34, 1054, 6, 3, 10, 6, 70, 700, 4, 1, 12, 8, 126, 126 };

            int[] weightRow = {
            1, 3, 9, 27, 2, 6, 18, 54, 4, 12, 36, 29, 8, 24, 72, 58, 16, 48, 65, 37, 32, 17, 51, 74, 64, 34, 23, 69,
            49, 68, 46, 59 };

            byte[] widths = new byte[42];
            double val = double.Parse(code, CultureInfoHelper.CultureToUse);

            // Fixed elements of the left and the right finder patterns
            widths[11] = 1;
            widths[12] = 1;
            widths[29] = 1;
            widths[30] = 1;

            // Each half of the symbol holds a pair value: value = leftPair * 4537077 + rightPair.
            // Each pair value is made of an outer and an inner character: pair = outer * 1597 + inner.
            long charvalue = (long)(val / 4537077);

            // The value of the outer character of the current pair
            long outerValue = charvalue / 1597;

            // The remainder of the character value within its group
            long restvalue = outerValue;

            // The index of the current group
            int index;

            // Look for the group the character value belongs to; restvalue keeps the value within the group
            for (index = 0; restvalue >= evens[index + 5];
                restvalue -= evens[index + 5], index += 6) ;

            int groups = evens[index];
            int oddness = evens[index + 1];
            long remainder = restvalue / evens[index + 4];
            long widthToEncode = remainder;

            byte[] rgBarWidths = Gs1DataBarAlgorithm.CalculateBarsWidths(widthToEncode, groups, 4, oddness, true);
            for (int i = 0; i < 4; i++)
            {
                widths[i * 2] = rgBarWidths[i];
                checkSumProd += (weightRow[i * 2]) * rgBarWidths[i];
                checkSumProd = checkSumProd % 79;
            }
            widthToEncode = restvalue - evens[index + 4] * remainder;

            groups = evens[index + 2];
            oddness = evens[index + 3];
            rgBarWidths = Gs1DataBarAlgorithm.CalculateBarsWidths(widthToEncode, groups, 4, oddness, false);

            for (int i = 0; i < 4; i++)
            {
                widths[1 + i * 2] = rgBarWidths[i];
                checkSumProd += (weightRow[i * 2 + 1]) * rgBarWidths[i];
                checkSumProd = checkSumProd % 79;
            }

            // The inner character of the left pair is drawn in reverse order.
            restvalue = charvalue - outerValue * 1597;

            for (index = 0; restvalue >= odds[index + 5]
                ; restvalue -= odds[index + 5], index += 6) ;

            groups = odds[index];
            oddness = odds[index + 1];
            widthToEncode = remainder = restvalue / odds[index + 4];
            rgBarWidths = Gs1DataBarAlgorithm.CalculateBarsWidths(widthToEncode, groups, 4, oddness, true);

            for (int i = 0; i < 4; i++)
            {
                widths[19 - i * 2] = rgBarWidths[i];
                checkSumProd += (weightRow[i * 2 + 1 + 8]) * rgBarWidths[i];
                checkSumProd = checkSumProd % 79;
            }

            widthToEncode = restvalue - odds[index + 4] * remainder;
            groups = odds[index + 2];
            oddness = odds[index + 3];

            rgBarWidths = Gs1DataBarAlgorithm.CalculateBarsWidths(widthToEncode, groups, 4, oddness, false);
            for (int i = 0; i < 4; i++)
            {
                widths[20 - i * 2] = rgBarWidths[i];
                checkSumProd += (weightRow[i * 2 + 8]) * rgBarWidths[i];
                checkSumProd %= 79;
            }


            // The right pair
            charvalue = (long)(val - charvalue * 4537077.0);
            restvalue = outerValue = charvalue / 1597;
            for (index = 0; restvalue >= evens[index + 5]
                ; restvalue -= evens[index + 5], index += 6) ;

            groups = evens[index];
            oddness = evens[index + 1];
            widthToEncode = remainder = restvalue / evens[index + 4];
            rgBarWidths = Gs1DataBarAlgorithm.CalculateBarsWidths(widthToEncode, groups, 4, oddness, true);
            for (int i = 0; i < 4; i++)
            {
                widths[41 - i * 2] = (byte)rgBarWidths[i];
                checkSumProd += (weightRow[16 + i * 2]) * rgBarWidths[i];
                checkSumProd %= 79;
            }
            widthToEncode = restvalue - evens[index + 4] * remainder;

            groups = evens[index + 2];
            oddness = evens[index + 3];
            rgBarWidths = Gs1DataBarAlgorithm.CalculateBarsWidths(widthToEncode, groups, 4, oddness, false);

            for (int i = 0; i < 4; i++)
            {
                widths[40 - i * 2] = rgBarWidths[i];
                checkSumProd += (weightRow[16 + i * 2 + 1]) * rgBarWidths[i];
                checkSumProd %= 79;
            }

            restvalue = charvalue - outerValue * 1597;
            for (index = 0; restvalue >= odds[index + 5]
                ; restvalue -= odds[index + 5], index += 6) ;

            groups = odds[index];
            oddness = odds[index + 1];
            widthToEncode = remainder = restvalue / odds[index + 4];

            rgBarWidths = Gs1DataBarAlgorithm.CalculateBarsWidths(widthToEncode, groups, 4, oddness, true);

            for (int i = 0; i < 4; i++)
            {
                widths[22 + i * 2] = rgBarWidths[i];
                checkSumProd += (weightRow[16 + i * 2 + 1 + 8]) * rgBarWidths[i];
                checkSumProd %= 79;
            }
            widthToEncode = restvalue - odds[index + 4] * remainder;

            groups = odds[index + 2];
            oddness = odds[index + 3];
            rgBarWidths = Gs1DataBarAlgorithm.CalculateBarsWidths(widthToEncode, groups, 4, oddness, false);

            for (int i = 0; i < 4; i++)
            {
                widths[21 + i * 2] = rgBarWidths[i];
                checkSumProd += (weightRow[16 + i * 2 + 8]) * rgBarWidths[i];
                checkSumProd %= 79;
            }

            if (checkSumProd >= 8)
            {
                checkSumProd++;
            }

            if (checkSumProd >= 72)
            {
                checkSumProd++;
            }

            int leftCheckSumIndex = checkSumProd / 9;
            int rightCheckSumIndex = checkSumProd % 9;

            for (int i = 0; i < 3; i++)
            {
                widths[8 + i] = Gs1DataBarAlgorithm.LeftParity[leftCheckSumIndex * 3 + i];
            }

            for (int i = 0; i < 3; i++)
            {
                widths[33 - i] = Gs1DataBarAlgorithm.LeftParity[rightCheckSumIndex * 3 + i];
            }

            return widths;

        }

        private static int SymbolCharPat(ref byte[] bars, int index, int symValue, int parity, int weight, bool forwardFlag)
        {
            int oddWeight = weight;     // Initialize first weight
            int evenWeight;
            int groupIndex;

            evenWeight = (weight * 3) % 211;     // Calculate 2nd weight

            for (groupIndex = 0; symValue >= Gs1DataBarAlgorithm.Table174[groupIndex + 5];
                symValue -= Gs1DataBarAlgorithm.Table174[groupIndex + 5],
                groupIndex += 6) ;

            int groups = Gs1DataBarAlgorithm.Table174[groupIndex];
            int oddness = Gs1DataBarAlgorithm.Table174[groupIndex + 1];
            long widthToEncode = symValue / Gs1DataBarAlgorithm.Table174[groupIndex + 4];

            int i;
            byte[] rgBarWidths = Gs1DataBarAlgorithm.CalculateBarsWidths(widthToEncode, groups, 4, oddness, false);

            for (i = 0; i < 4; i++)
            {
                if (forwardFlag == true)
                    bars[index + i * 2] = rgBarWidths[i];
                else
                    bars[index + 7 - i * 2] = rgBarWidths[i];

                parity += (oddWeight) * rgBarWidths[i];
                parity %= 211;
                oddWeight = (oddWeight * 9) % 211;
            }

            widthToEncode = symValue - Gs1DataBarAlgorithm.Table174[groupIndex + 4] * widthToEncode;

            groups = Gs1DataBarAlgorithm.Table174[groupIndex + 2];
            oddness = Gs1DataBarAlgorithm.Table174[groupIndex + 3];
            rgBarWidths = Gs1DataBarAlgorithm.CalculateBarsWidths(widthToEncode, groups, 4, oddness, true);
            for (i = 0; i < 4; i++)
            {
                if (forwardFlag == true)
                    bars[index + 1 + i * 2] = rgBarWidths[i];
                else
                    bars[index + 6 - i * 2] = rgBarWidths[i];

                parity += evenWeight * rgBarWidths[i];
                parity %= 211;
                evenWeight = (evenWeight * (9)) % 211;
            }
            return parity;
        }

        private static int GetVal12(byte[] bitString, int symIndex)
        {
            int val;
            int byteIndex = (symIndex * 3) / 2;
            if ((symIndex % 2) == 1)
            {
                val = (bitString[byteIndex] & 0x0f);
                val = (val << 8) + bitString[byteIndex + 1];
            }
            else
            {
                val = bitString[byteIndex];
                val = (val << 4) + (bitString[byteIndex + 1] >> 4);
            }

            return val;

        }

        internal static int IsSymbolSepatator(string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '^')
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Encode gs1 128 data into bit string
        /// </summary>
        /// <param name="code">
        /// The text with the data to encode.
        /// </param>
        /// <param name="bitField">
        /// data that has been encoded into bit string.
        /// </param>
        /// <returns></returns>
        private int Pack(string code, byte[] bitField)
        {
            EncodeT encode = new EncodeT();

            encode.Data = code;
            encode.BitField = bitField;
            encode.DataIndex = encode.BitIndex = 0;

            encode.BitIndex += 1;

            encode.Mode = DoLinMethods(code.Substring(0, code.Length - 1), ref encode.DataIndex, ref encode.BitField, ref encode.BitIndex);

            while (encode.Mode != Gs1DataBarAlgorithmMode.Fini && !errorOccurred)
            {
                switch (encode.Mode)
                {
                    case Gs1DataBarAlgorithmMode.Num:
                        encode.Mode = ProcNum(ref encode);
                        break;
                    case Gs1DataBarAlgorithmMode.Alnu:
                        encode.Mode = ProcAlnu(ref encode);
                        break;
                    case Gs1DataBarAlgorithmMode.Iso:
                        encode.Mode = ProcIso(ref encode);
                        break;
                    default:
                        /* shouldn't happend */
                        return -1;
                }
            }

            return InsertPad(ref encode);
        }

        private int InsertPad(ref EncodeT encode)
        {
            int tmpLen = 0;
            int left;

            if ((left = GetUnusedBitCnt(encode.BitIndex, ref tmpLen)) < 0)
                return -1;

            while (left >= 5)
            {
                errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 5, 4);
                encode.BitIndex += 5;
                left -= 5;
            }

            if (left > 0)
            {
                int padVal = 4 >> (5 - left);
                errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, left, padVal);
                encode.BitIndex += left;
            }

            return tmpLen;
        }

        private Gs1DataBarAlgorithmMode ProcIso(ref EncodeT encode)
        {
            int what;
            int code;
            int val;

            /* Terminate or choose another Latch */
            if ((what = Gs1DataBarAlgorithm.CharacterClasses[code = encode.Data[encode.DataIndex]]) == 128)
                return Gs1DataBarAlgorithmMode.Fini;

            if (((what & 4) != 0) && ((what & 2) == 0))
            {
                int digitRun = 0;
                if ((what & 1) != 0)
                    digitRun = 1;
                int p;
                for (p = 1; p < 10; p++)
                {
                    int nextWhat = Gs1DataBarAlgorithm.CharacterClasses[encode.Data[encode.DataIndex + p]];

                    if (nextWhat == 128)
                    {
                        if (digitRun >= 4 || digitRun <= -4)
                        {
                            errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 3, 0);
                            encode.BitIndex += 3;
                            return Gs1DataBarAlgorithmMode.Num;
                        }
                        else if (p >= 5)
                        {
                            errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 5, 4);
                            encode.BitIndex += 5;
                            return Gs1DataBarAlgorithmMode.Alnu;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else if ((nextWhat & 1) != 0)
                    {
                        if (digitRun > 0)
                        {
                            digitRun += 1;
                        }
                    }
                    else if (digitRun > 0)
                    {
                        digitRun = -digitRun;
                    }
                    if ((nextWhat & 4) == 0)
                        break;
                }
                if (p == 10)
                {
                    if (digitRun >= 4 || digitRun <= -4)
                    {
                        errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 3, 0);
                        encode.BitIndex += 3;
                        return Gs1DataBarAlgorithmMode.Num;
                    }
                    else
                    {
                        errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 5, 4);
                        encode.BitIndex += 5;
                        return Gs1DataBarAlgorithmMode.Alnu;
                    }
                }
            }

            encode.DataIndex += 1;
            if ((what & 1) != 0)
            {
                if ((what & 2) != 0)
                {
                    val = 0x0f;         // FNC1-Separator

                    /* After an "FNC1-Separator" the encoding continues in numeric mode.
                     */
                    encode.Mode = Gs1DataBarAlgorithmMode.Num;
                }
                else
                {
                    val = code - '0' + 0x05;
                }

                errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 5, val);
                encode.BitIndex += 5;
            }
            else if ((code >= 'A') && (code <= 'Z'))
            {
                val = code - 'A' + 0x40;

                errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 7, val);
                encode.BitIndex += 7;
            }
            else if ((code >= 'a') && (code <= 'z'))
            {
                val = code - 'a' + 0x5a;

                errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 7, val);
                encode.BitIndex += 7;
            }
            else
            {
                if (code == ' ')
                {
                    val = 0xfc;
                }
                else if (code == '^')
                {         // SEP
                    val = 0xfd;

                    /* After a "SEP" the encoding continues in numeric mode.
                     */
                    encode.Mode = Gs1DataBarAlgorithmMode.Num;
                }
                else if (code == '_')
                {       // Underscore
                    val = 0xfb;
                }
                else if (code >= ':')
                {
                    val = code - ':' + 0xf5;
                }
                else if (code >= '%')
                {
                    val = code - '%' + 0xea;
                }
                else
                {
                    val = code - '!' + 0xe8;
                }

                errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 8, val);
                encode.BitIndex += 8;
            }

            return encode.Mode;
        }

        private Gs1DataBarAlgorithmMode ProcAlnu(ref EncodeT encode)
        {
            int what;
            int code;
            int val;

            /* Terminate or choose another Latch */
            if ((what = Gs1DataBarAlgorithm.CharacterClasses[code = encode.Data[encode.DataIndex]]) == 128)
                return Gs1DataBarAlgorithmMode.Fini;

            if ((what & 4) == 0)
            {
                errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 5, 4);

                encode.BitIndex += 5;
                return Gs1DataBarAlgorithmMode.Iso;
            }

            if (((what & 1) != 0) && (((what | Gs1DataBarAlgorithm.CharacterClasses[encode.Data[encode.DataIndex + 1]]) & 2) == 0))
            {
                int i;
                for (i = 1; i < 6; i++)
                {
                    int nextWhat = Gs1DataBarAlgorithm.CharacterClasses[encode.Data[encode.DataIndex + i]];

                    if (nextWhat == 128)
                    {
                        if (i < 4)
                            break;

                        errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 3, 0);
                        encode.BitIndex += 3;
                        return Gs1DataBarAlgorithmMode.Num;
                    }

                    if ((nextWhat & 1) == 0)
                        break;
                }

                if (i == 6)
                {
                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 3, 0);
                    encode.BitIndex += 3;
                    return Gs1DataBarAlgorithmMode.Num;
                }
            }

            encode.DataIndex += 1;
            if ((what & 1) != 0)
            {
                if ((what & 2) != 0)
                {        // FNC1-Separator
                    /* After an "FNC1-Separator" the encoding continues in numeric mode.
                     */
                    val = 0x0f;
                    encode.Mode = Gs1DataBarAlgorithmMode.Num;
                }
                else    // Digits 0~9
                {
                    val = (code - '0') + 5;
                }

                errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 5, val);
                encode.BitIndex += 5;
            }
            else
            {
                if (code == '^')
                {     // SEP
                    val = 0x1f;

                    /* After a "SEP" the encoding continues in numeric mode.
                     */
                    encode.Mode = Gs1DataBarAlgorithmMode.Num;
                }
                else if (code >= 'A')
                {
                    val = code - 'A';
                }
                else if (code >= ',')
                {    // ','(2C), '-'(2D), '.'(2E), '/'(2F)
                    val = (code - ',') + 27;
                }
                else
                {
                    val = 0x1A;
                }

                errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 6, val + 32);
                encode.BitIndex += 6;
            }

            return encode.Mode;
        }

        private Gs1DataBarAlgorithmMode ProcNum(ref EncodeT encode)
        {
            int tmpLen = 0;
            int firstDigit;

            int c0 = encode.Data[encode.DataIndex];
            int what = Gs1DataBarAlgorithm.CharacterClasses[c0];
            int left;

            if ((what == 128) || (encode.DataIndex == (encode.Data.Length - 1)))
            {         // End of string
                if ((left = GetUnusedBitCnt(encode.BitIndex, ref tmpLen)) > 4)
                    left = 4;

                if (left > 0)
                {
                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, left, 0);
                    encode.BitIndex += left;
                }

                return Gs1DataBarAlgorithmMode.Fini;
            }

            if ((what & 1) == 0)
            {             // Change the latch
                errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 4, 0);
                encode.BitIndex += 4;
                return Gs1DataBarAlgorithmMode.Alnu;
            }

            int c1 = encode.Data[encode.DataIndex + 1];     // Check one additional character
            int nextWhat = Gs1DataBarAlgorithm.CharacterClasses[c1];
            if ((nextWhat == 128) && ((what & 2) == 0))
            {
                encode.DataIndex += 1;

                if ((left = GetUnusedBitCnt(encode.BitIndex, ref tmpLen)) >= 4 && left < 7)
                {
                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 4, c0 + 1 - '0');
                    left -= 4;

                    if (left > 0)
                    {
                        errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex + 4, left, 0);
                    }

                    encode.BitIndex += 4 + left;
                }
                else
                {
                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 7, ((c0 - '0') * 11 + 10 + 8));
                    encode.BitIndex += 7;
                    left -= 7;
                    if (left > 4 || left < 0)
                    {
                        left = 4;
                    }

                    if (left > 0)
                    {
                        errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, left, 0);
                        encode.BitIndex += left;
                    }
                }
                return Gs1DataBarAlgorithmMode.Fini;
            }

            if (((what & nextWhat & 2) != 0) || (nextWhat & 1) == 0)
            {
                errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 4, 0);
                encode.BitIndex += 4;
                return Gs1DataBarAlgorithmMode.Alnu;
            }

            encode.DataIndex += 2;

            if ((what & 2) != 0)
            {
                firstDigit = 10;                // FNC1
            }
            else
            {
                firstDigit = c0 - '0';
            }

            if ((nextWhat & 2) != 0)
            {
                c1 = 10;
            }
            else
            {
                c1 -= '0';
            }

            errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref encode.BitField, encode.BitIndex, 7,
                (firstDigit * 11 + c1 + 8));

            encode.BitIndex += 7;

            return Gs1DataBarAlgorithmMode.Num;
        }

        private static int GetUnusedBitCnt(int iBit, ref int size)
        {
            size = 0;

            if (iBit <= 252)
            {
                if ((size = (iBit + 11) / 12) < 3)
                    size = 3;

                if (((size + 1 + 22) % 22) == 1)
                    size += 1;

                return size * 12 - iBit;
            }

            return -1;          // too long data
        }

        /**
         * Compress Liner and get AI of length less than 6
         */
        private Gs1DataBarAlgorithmMode DoLinMethods(string code, ref int iStr, ref byte[] bitField, ref int iBit)
        {

            string AIrest = string.Empty;
            if (code.Length >= 26)
                AIrest = code.Substring(20, 6) + '\0';
            else
                AIrest = string.Empty;

            if (code.Length >= 16 && code.StartsWith("01", StringComparison.CurrentCultureIgnoreCase))
            {
                long restValue = long.TryParse((AIrest == string.Empty) ? "0" : AIrest, CultureInfoHelper.CultureToUse, out long parsedRest) ? parsedRest : long.MaxValue;

                #region AI ~(01) 0(9) 0(3) 0~3(.)
                if (code[2] == '9' && code.Length == 26 && code[16] == '3' && code[17] == '1' &&
                    code[18] == '0' && code[19] == '3' && restValue <= 32767)
                {

                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 4, 4);
                    iBit += 4;
                    iStr += 3;


                    Convert12To40Bits(code, ref iStr, ref bitField, ref iBit);
                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 15, (int)restValue);
                    iBit += (15);
                    iStr += 11;
                    return Gs1DataBarAlgorithmMode.Num;
                }
                #endregion

                #region AI ~(01) 0(9) 0(3) 2 0~2(.)
                if (code[2] == '9' && code.Length == 26 && code[16] == '3' && code[17] == '2' &&
                    code[18] == '0' && code[19] == '2' && restValue <= 9999)
                {

                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 4, 5);
                    iBit += 4;
                    iStr += 3;


                    Convert12To40Bits(code, ref iStr, ref bitField, ref iBit);

                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 15, (int)restValue);
                    iBit += (15);
                    iStr += 11;
                    return Gs1DataBarAlgorithmMode.Num;
                }
                #endregion


                #region AI ~(01) 0(9) 0(3) 2 0(2)~3(.)
                if (code[2] == '9' && code.Length == 26 && code[16] == '3' && code[17] == '2'
                    && code[18] == '0' && code[19] == '3' && restValue <= 22767)
                {
                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 4, 5);
                    iBit += 4;
                    iStr += 3;

                    Convert12To40Bits(code, ref iStr, ref bitField, ref iBit);
                    //here has a plus number to distinguish ~2 0(3) and ~2 0(2)
                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 15, (int)restValue + 10000);
                    iBit += (15);
                    iStr += 11;
                    return Gs1DataBarAlgorithmMode.Num;
                }
                #endregion

                #region AI~(01) 0(9) 9 3 9~3(.) 0~3
                if (code[2] == '9' && code.Length >= 21 && code[16] == '3'
                    && code[17] == '9' && code[18] == '2' && code[19] >= '0' && code[19] <= '3')
                {

                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 7, 48);
                    iBit += 7;
                    iStr += 3;


                    Convert12To40Bits(code, ref iStr, ref bitField, ref iBit);

                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 2, code[19] - '0');
                    iBit += (2);
                    iStr += 5;
                    return Gs1DataBarAlgorithmMode.Num;
                }
                #endregion

                #region AI ~(01) 0(9) 9 3 9(2)~3(.) 0~3 0~9
                if (code[2] == '9' && code.Length >= 24 && code[16] == '3'
                    && code[17] == '9' && code[18] == '3' && code[19] >= '0' && code[19] <= '3')
                {

                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 7, 52);
                    iBit += 7;
                    iStr += (2 + 1);


                    Convert12To40Bits(code, ref iStr, ref bitField, ref iBit);

                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 2, code[19] - '0');
                    iBit += 2;
                    iStr += (2 + 3);



                    AIrest = code.Substring(20, 3) + '\0';

                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 10, int.Parse(AIrest.ToString(CultureInfoHelper.CultureToUse), CultureInfoHelper.CultureToUse));
                    iBit += 10;

                    iStr += 3;
                    return Gs1DataBarAlgorithmMode.Num;
                }
                #endregion

                #region AI~(01) 0(9) 0(3) 9 20(1)~2 0~3 0~99999 1(2) -0(9) 9
                if (code[2] == '9' && code.Length == 26 && code[16] == '3'
                    && (code[17] == '1' || code[17] == '2') && code[18] == '0' && restValue <= 99999)
                {
                    int suffixbit = (56 + (code[17] - '1'));

                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 7, suffixbit);
                    iBit += 7;
                    iStr += 3;

                    Convert12To40Bits(code, ref iStr, ref bitField, ref iBit);
                    // 0~99999
                    restValue += ((code[19] - '0') * 100000L);
                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 4, (int)(restValue >> 16));
                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit + 4, 16, (int)(restValue & 0xFFFF));
                    iBit += (20);
                    // 1(2)
                    iStr += 11;

                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 16, 38400);
                    iBit += 16;
                    return Gs1DataBarAlgorithmMode.Num;
                }
                #endregion
                #region AI ~(01) 0(9) 0(3) 9 2(2)1~2 0~3 0~99999 1(2) -0(9) 9
                if (code[2] == '9' && code.Length == 34 && code[16] == '3'
                    && (code[17] == '1' || code[17] == '2') && code[18] == '0'
                    && restValue <= 99999
                    && code[26] == '1' && (code[27] == '1' || code[27] == '3'
                    || code[27] == '5' || code[27] == '7'))
                {
                    int suffixbit = 56 + (code[27] - '1') + (code[17] - '1');

                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 7, suffixbit);
                    iBit += 7;
                    iStr += 3;

                    Convert12To40Bits(code, ref iStr, ref bitField, ref iBit);
                    /* 0 ~ 99999  */
                    restValue += ((code[19] - '0') * 100000L);
                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 4, (int)(restValue >> 16));
                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit + 4, 16, (int)(restValue & 0xFFFF));
                    iBit += (20);

                    /* 1(2) */
                    iStr += 11;

                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 16, GetIntOfDate(code, iStr + 2));
                    iBit += 16;
                    iStr += (6 + 2);
                    return Gs1DataBarAlgorithmMode.Num;
                }
                #endregion

                #region Regular AI
                {
                    errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 3, 4);
                    iBit += 3;
                    iStr += 2;

                    Convert13To44Bits(code, ref iStr, ref bitField, ref iBit);
                    iStr = iStr + 1;
                    return Gs1DataBarAlgorithmMode.Num;
                }
                #endregion
            }

            errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 4, 0);
            iBit += 4;
            return Gs1DataBarAlgorithmMode.Num;
        }

        private static int GetIntOfDate(string str, int index)
        {
            int date = ((((str[index] - '0') * 10 + (str[index + 1] - '0')) * 12 + (str[index + 2] - '0') * 10 + (str[index + 3] - '0') - 1) * 32 + (str[index + 4] - '0') * 10 + (str[index + 5] - '0'));

            return date;
        }

        private void Convert12To40Bits(string code, ref int iStr, ref byte[] bitField, ref int iBit)
        {
            const int LenBit = 10;
            int loop;

            for (loop = 0; loop < 4; loop++)
            {
                errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, LenBit, (code[iStr] - '0') * 100 + (code[iStr + 1] - '0') * 10 + code[iStr + 2] - '0');
                iBit += LenBit;
                iStr += 3;
            }
            return;
        }
        private void Convert13To44Bits(string str, ref int iStr, ref byte[] bitField, ref int iBit)
        {
            const int LenBit = 10;
            int loop;

            errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, 4, str[iStr] - '0');
            iBit += 4;
            iStr += 1;

            for (loop = 0; loop < 4; loop++)
            {
                errorOccurred |= Gs1DataBarAlgorithm.PutBits(ref bitField, iBit, LenBit, (str[iStr] - '0') * 100 + (str[iStr + 1] - '0') * 10 + str[iStr + 2] - '0');
                iBit += LenBit;
                iStr += 3;
            }

            return;
        }
        private static int Check2dData(string dataStr)
        {
            for (int loop = 0; loop < dataStr.Length && Gs1DataBarAlgorithm.CharacterClasses[dataStr[loop]] != 128; loop++)
            {
                if (Gs1DataBarAlgorithm.CharacterClasses[dataStr[loop]] == 0)
                {
                    return loop;
                }
            }
            return -1;
        }
    }
    #endregion
}
