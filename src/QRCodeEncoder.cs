/*
 * Turns the barcode's text into a QR Code module matrix. EncodeData drives the whole run. It
 * builds the optional ECI and FNC1 header bits and splits the text into mode segments: one fixed
 * mode, or for an undefined mode a run-by-run plan from EncodeMixed. It then picks a version from
 * the bit length, terminates and pads the stream to whole codewords, and appends error correction
 * codewords read from an embedded resource. Last it places finder, timing, alignment, format,
 * version and data modules under the mask with the lowest penalty. Fnc1Positions and DataSize are
 * per-call state that SetProperties resets, so calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Keeps the barcode it was built for and reads the data, version, level, ECI, FNC1 and
    /// encoding mode settings from it on each EncodeData call instead of caching them.
    /// </summary>
    internal class QRCodeEncoder : BarcodeEncodedAlgorithm
    {
        #region Constants and Class variables

        private XamQRCodeBarcode Barcode { get; set; }

        /// <summary>
        /// Set by SetEncoding from the ECI number. It turns characters into bytes for Numeric,
        /// Alphanumeric and Byte segments and for the mode look-aheads.
        /// </summary>
        internal System.Text.Encoding QrEncoding { get; set; }

        private Encoding _kanjiEncoding;
        /// <summary>
        /// Shift_JIS encoding fetched through GetEncoding on first access and reused after that.
        /// Kanji detection and Kanji packing go through it whatever QrEncoding is.
        /// </summary>
        private Encoding KanjiEncoding
        {
            get
            {
                if (_kanjiEncoding == null)
                {
                    _kanjiEncoding = this.GetEncoding("shift_jis");
                }
                return _kanjiEncoding;
            }
        }

        /// <summary>
        /// Read from the barcode on each access. The segment builders use it to decide whether FNC1
        /// escaping applies to Alphanumeric and Byte data.
        /// </summary>
        private Fnc1Mode Fnc1Mode
        {
            get { return Barcode.Fnc1Mode;  }
        } 

        /// <summary>
        /// Sentinel with several roles. Matrix cells holding it count as free data cells in
        /// FillDataBits. CheckBytesTypeByVersion returns it when too few characters remain, and a
        /// character that encodes to no bytes is given this value in the look-aheads.
        /// </summary>
        private const int InvalidValue = -2;
        /// <summary>
        /// Returned by CheckBytesTypeByVersion when every checked byte passed. Being negative, it
        /// fails IsAscii and therefore every subset test.
        /// </summary>
        private const int AllInclusive = -1;
        /// <summary>
        /// Indices into the FNC1-processed text where a separator was inserted rather than copied
        /// from the input. EscapePercentCharacter writes the FNC1 character exactly once at these
        /// indices.
        /// </summary>
        private List<int>  Fnc1Positions;
        /// <summary>
        /// Value of an unwritten matrix cell. CreateEmptyMatrix starts every cell at it, and the
        /// separator, alignment, timing and data steps test for it before writing.
        /// </summary>
        private const int EmptyCell = -1;
        private QRModeIndicator _modeIndicator;
        /// <summary>
        /// Count value of each segment, in the order segments are appended. FixEncodedData reads
        /// entry i/3 to rebuild the count indicator of the segment that starts at list index i.
        /// </summary>
        private List<int> DataSize { get; set; }
        
        #endregion

        #region Constructor

        public QRCodeEncoder(XamQRCodeBarcode barcode) : base(barcode)
        {
            this.Barcode = barcode;
        }
        #endregion

        #region Methods

        #region Public methods

        /// <summary>
        /// Encodes the text of the barcode.
        /// </summary>
        /// <returns>The module matrix of the encoded data.</returns>
        /// <exception cref="ArgumentException">The entered data cannot be encoded. Check your settings.</exception>
        public int[][] EncodeData()
        {
            // Must run first. It resolves QrEncoding from the ECI number and clears the FNC1
            // positions and segment sizes left by an earlier call.
            this.SetProperties();

            string data = this.Barcode.Data;
            SizeVersion sizeVersion = this.Barcode.SizeVersion;
            QRCodeErrorCorrectionLevel level = this.Barcode.ErrorCorrectionLevel;
            


            
            // Collects the ECI and FNC1 header bits, and later the segment bits and the
            // terminator. Its length counts toward version selection alongside the segment bits.
            StringBuilder preHeaderData = new StringBuilder();


            #region Set ECI header

            // The ECI header is written only when it is shown, but QrEncoding is taken from the
            // ECI number either way.
            if (Barcode.EciHeaderDisplayMode == HeaderDisplayMode.Show)
            {
                preHeaderData.Append(GetEciHeader(Barcode.EciNumber));
            }

            #endregion

            #region Check FNC1 mode

            Fnc1Mode mode = this.Barcode.Fnc1Mode;
            // SetFnc1Mode returns an empty string when FNC1 is off. It throws for Industry mode
            // with an invalid application indicator.
            preHeaderData.Append(SetFnc1Mode(mode, Barcode.ApplicationIndicator));

            if (mode == Fnc1Mode.Gs1 || mode == Fnc1Mode.Industry)
            {
                // A Byte encoding mode uses the control character 0x1D as separator. Any other
                // mode, Undefined included, uses '%'.
                char fnc1Char = this.GetFnc1Character(this.Barcode.EncodingMode);
                string fnc1Data = data;
                
                #region Check application identifiers for FNC1-GS-1 mode

                if (mode == Fnc1Mode.Gs1)
                {
                    
                    // The helper returns the text rewritten with separators. A null or empty
                    // result means the application identifiers failed its check, which is reported
                    // as InvalidAI.
                    fnc1Data = Gs1Helper.VerifyApplicationIdentifier(fnc1Data, fnc1Char);
                    if (string.IsNullOrEmpty(fnc1Data))
                    {
                        string exceptionMessage = SR.GetString("InvalidAI");
                        ArgumentException ex = new ArgumentException(exceptionMessage);
                        throw ex;
                    }
                }

                #endregion

                #region Save FNC1 characters positions

                // Positions are recorded only when the helper changed the text. The rewritten
                // string then replaces the input for every later step.
                if (!data.Equals(fnc1Data))
                {
                    this.SaveFnc1Positions(data, fnc1Data, fnc1Char);
                    data = fnc1Data;
                }
                #endregion
            }

            #endregion


            // Encodes the data for the chosen mode.
            List<string> encodedData = this.ConvertData(data, sizeVersion, this.Barcode.EncodingMode);
            // The segment strings joined together give the bit count used to choose a version.
            string encodedDataString = GetStringDataOfList(encodedData);
            // Header bits count toward capacity too. With SizeVersion zero the smallest fitting
            // version is picked; otherwise the requested number is returned unchanged.
            int version = GetVersionNumber(sizeVersion, (int)level, encodedDataString.Length + preHeaderData.ToString().Length);
            
            // fixes character count indicator lenght in case that version changed during conversion
            string finalData = this.FixEncodedData(encodedData, version);

            // handles the Kanji problems with length
            while (encodedDataString.Length != finalData.Length)
            {
                // The loop repeats while the last fix changed the bit length. A wider count
                // indicator can push the data into a version whose indicators are wider again, so
                // version and indicators are recomputed until the length settles.
                encodedDataString = finalData;                
                version = GetVersionNumber(sizeVersion, (int)level, finalData.Length + preHeaderData.ToString().Length);
                finalData = this.FixEncodedData(encodedData, version);
            }
            

            // Data capacity in bits for this level and version. It decides the terminator room,
            // the codeword limit and the number of pad codewords.
            long dataBitsLength = QRCodeAlgorithm.DataBitsCapacity[(int) level][version];
            preHeaderData.Append(finalData);
            // GetTerminator measures the whole bit string, headers included, so the terminator
            // completes the last byte of the full stream.
            preHeaderData.Append(GetTerminator(preHeaderData.ToString(), (int) level, version));

            // Splits the stream into 8-bit strings. It throws InvalidVersion when they outnumber
            // capacity/8, which is where a requested version that is too small gets rejected.
            string[] maxCodewords = this.DivideIntoCodewords(preHeaderData.ToString(), dataBitsLength);
            string[] maxDataCodewords = this.FillWidthPads(maxCodewords, dataBitsLength);

            // Sizes the final codeword array that AddErrorCorrectionCodewords returns.
            int size = QRCodeAlgorithm.DataCodewordsCapacity[version];

            
            byte[] rsBlockOrder;
            byte[] rsEccCodewords;

            try
            {
                // The resource name is "ecc", then the version number, then the first letter of
                // the level's enum name.
                string levelChar = level.ToString().Substring(0, 1);

                System.IO.MemoryStream ms = new System.IO.MemoryStream(Infragistics.Controls.Barcodes.ResourceHelper.GetResourceBytes("ecc" + version + levelChar));

                System.IO.StreamReader sr = new System.IO.StreamReader(ms);

                // The first resource line holds the block layout and the second the error
                // correction data. The first byte of the second line is passed on to the encoder.
                rsBlockOrder = System.Convert.FromBase64String(sr.ReadLine());
                rsEccCodewords = System.Convert.FromBase64String(sr.ReadLine());
                sr.Close();
                ms.Close();
            }
            catch (Exception ex)
            {
                // Any failure here, such as a missing resource or bad Base64, is raised as an
                // ArgumentException that carries only the original message.
                throw new ArgumentException(ex.Message);
            }

            string[] messageWithCorrection = this.AddErrorCorrectionCodewords(maxDataCodewords, size, rsEccCodewords, rsBlockOrder);

            // The side grows by 4 modules per version: version 1 gives 21 modules and version 40
            // gives 177.
            int modulesNumberPerSide = 17 + version * 4;


            // The codewords are joined back into one bit string for module placement.
            int[][] matrix = CreateMatrix(GetStringDataOfList(new List<string>(messageWithCorrection)), modulesNumberPerSide, version, level);

            return matrix;
        }


        /// <summary>
        /// Walks the processed text with i and the original with j, both in step. Where the
        /// processed character differs from the original and is the FNC1 character, it was
        /// inserted: its index is saved and j stays put. Anything else advances j. Example with
        /// '%': original "AB" and processed "A%B" save position 1 only.
        /// </summary>
        private void SaveFnc1Positions(string data, string fnc1Data, char fnc1Char)
        {
            int j = 0;
            for (int i = 0; i < fnc1Data.Length; i++)
            {
                // Once the original text is used up nothing more can be matched, so characters
                // after that point are not recorded.
                if (j == data.Length)
                {
                    return;
                }
                if (this.Fnc1Mode == Fnc1Mode.Gs1)
                {
                    // GS1 input may contain parentheses that are not compared. One is skipped per
                    // step so the two strings stay aligned.
                    if (data[j] == '(' || data[j] == ')')
                    {
                        j++;
                    }
                }
                if (!fnc1Data[i].Equals(data[j]) && fnc1Data[i].Equals(fnc1Char))
                {
                    Fnc1Positions.Add(i);
                }
                else
                {
                    j++;
                }
            }
        }

        /// <summary>
        /// The terminator is a run of zero bits whose length GetTerminatorLength picks; "0" padded
        /// to n characters gives n zeros.
        /// </summary>
        private static string GetTerminator(string data, int level, int version)
        {
            string terminator = string.Empty;
            int terminatorLength = GetTerminatorLength(data.Length, level, version);
            if (terminatorLength > 0)
            {
                terminator = 0.ToString().PadLeft(terminatorLength, '0');
            }
            return terminator;
        }
        
        /// <summary>
        /// Returns 0 when the data exactly fills capacity. Otherwise it pads to the next byte
        /// boundary and adds a whole byte when that padding is under 4 bits and room remains.
        /// Examples: 100 bits leave 100 % 8 = 4, so 4 bits. 102 bits need 2 bits, which is under 4,
        /// so 10 bits if the capacity still has 8 more after 104. 96 bits need 0, so 8 bits if
        /// there is room.
        /// </summary>
        private static int GetTerminatorLength(int dataLength, int level, int version)
        {
            // With version zero the version 40 capacity is used as the limit.
            int maxDataLength = version == 0 ? QRCodeAlgorithm.DataBitsCapacity[level][40] : QRCodeAlgorithm.DataBitsCapacity[level][version];
            if (dataLength == maxDataLength)
            {
                return 0;
            }
            int terminatorLength = dataLength % 8;
            terminatorLength = terminatorLength != 0 ? 8 - terminatorLength : terminatorLength;
            // The extra byte is added only for a known version, never while the version is still
            // zero.
            if (terminatorLength < 4 && version != 0 && maxDataLength - (terminatorLength + dataLength) >= 8)
            {
                terminatorLength += 8;
            }
            return terminatorLength;
        }

        /// <summary>
        /// Rewrites count indicators whose width does not match the given version's bracket and
        /// returns the joined bits. The list is updated in place, so later rounds in EncodeData see
        /// the rewritten indicators.
        /// </summary>
        private string FixEncodedData(List<string> encodedData, int version)
        {
            string finalData = GetStringDataOfList(encodedData);
            // Width bracket of the count indicator: versions 1–9 use column 0, versions 10–26
            // column 1, and 27 and up column 2.
            int indicatorIndex = version < 10 ? 0 : version < 27 ? 1 : 2;
            bool changedData = false;
            for (int i = 0; i < encodedData.Count; i += 3)
            {
                // The table row comes from the 4-character mode indicator: leading zeros are
                // trimmed and one is subtracted. For example "0100" gives row 2 and "0001" gives
                // row 0, matching the rows AppendSequences uses.
                int dataRowIndex = encodedData[i].TrimStart('0').Length - 1;
                int expectedIndicatorLength = QRCodeAlgorithm.CharacterCountIndicatorBitsNumber[dataRowIndex][indicatorIndex];
                if (encodedData[i + 1].Length != expectedIndicatorLength)
                {
                    // The indicator is rebuilt from the stored size rather than parsed from the
                    // old bits, padded to the expected width.
                    encodedData[i + 1] = BarcodeAlgorithm.BaseConvert(2, this.DataSize[i / 3].ToString(), 10).PadLeft(expectedIndicatorLength, '0');
                    changedData = true;
                }
            }
            if (changedData)
            {
                finalData = GetStringDataOfList(encodedData);
            }
            return finalData;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Resets per-call state. Without it, positions and sizes from an earlier call would mix
        /// into this one and shift the DataSize indexing.
        /// </summary>
        private void SetProperties()
        {
            this.SetEncoding();
            Fnc1Positions = new List<int>();
            DataSize = new List<int>();
        }

        /// <summary>
        /// Returns the FNC1 header bits. GS1 gets only the first-position indicator; Industry gets
        /// the second-position indicator followed by the 8-bit application indicator. Any other
        /// mode yields an empty string.
        /// </summary>
        private static string SetFnc1Mode(Fnc1Mode mode, string applicationIndicator)
        {
            StringBuilder sb = new StringBuilder();
            switch(mode)
            {
                #region gs1 indicator
                case Fnc1Mode.Gs1:
                    sb.Append(((int)QRModeIndicator.Fnc1First).ToString().PadLeft(4, '0'));
                    break;
                #endregion

                #region Industry indicator
                case Fnc1Mode.Industry:
                    
                    sb.Append(((int)QRModeIndicator.Fnc1Second).ToString().PadLeft(4, '0'));
                    string applicationIndicatorData = GetApplicationIndicatorCodeword(applicationIndicator);

                    if(string.IsNullOrEmpty(applicationIndicatorData))
                    {
                        // The message fills its placeholders so the allowed values read as letters
                        // or 00 to 99.
                        string exceptionText = SR.GetString("InvalidPropertyValue").Replace("{0}", "ApplicationIndicator").Replace("{1}", "{a-z, A-Z, 00").Replace("{2}", "99}");
                        ArgumentException ex = new ArgumentException(exceptionText);
                        throw ex;
                    }
                    sb.Append(applicationIndicatorData);
                    break;
                #endregion

                default:
                    break;

            }
            return sb.ToString();
        }
        
        private void SetEncoding()
        {
            string encodingName = string.Empty;
            try
            {
                // Any failure of the lookup, such as an ECI number with no entry, becomes a
                // NotSupportedEncoding error naming that number.
                encodingName = BarcodeAlgorithm.EncodingNameByEci[Barcode.EciNumber];
            }
            catch (Exception)
            {
                string exceptionMessage = SR.GetString("NotSupportedEncoding").Replace("{0}", "Eci number").Replace("{1}", Barcode.EciNumber.ToString());
                throw new ArgumentException(exceptionMessage);
            }
            // The encoding found by name becomes QrEncoding, which every later byte conversion in
            // this call uses.
            Encoding encoding = this.GetEncoding(encodingName);
            this.QrEncoding = encoding;
        }

        /// <summary>
        /// Returns the requested version unless it is zero. Zero means the smallest version whose
        /// capacity at this level holds the data plus its terminator.
        /// </summary>
        private static int GetVersionNumber(SizeVersion version, int level, int encodedDataLength)
        {
            int versionNumber = (int) version;
            // The terminator is measured with the requested version, so for automatic sizing it is
            // taken against the version 40 capacity.
            int terminatorLength = GetTerminatorLength(encodedDataLength, level, versionNumber);
            if (versionNumber == 0)
            {
                versionNumber = 1;
                // Scans versions 1 to 39 for the first capacity that fits; each miss bumps the
                // counter. If none fits, the counter ends at 40 unchecked, and DivideIntoCodewords
                // throws later when the data is still too long.
                for (int i = 1; i < 40; i++)
                {
                    if (QRCodeAlgorithm.DataBitsCapacity[level][i] >= encodedDataLength + terminatorLength)
                    {
                        break;
                    }
                    versionNumber++;
                }
            }

            return versionNumber;
        }

        private static string GetStringDataOfList(List<string> encodedData)
        {
            StringBuilder sb = new StringBuilder();
            foreach(string str in encodedData)
            {
                sb.Append(str);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Chooses the mask first by building every candidate. The real matrix is then rebuilt in
        /// the same order, with format and version bits placed before data so those cells are no
        /// longer free when FillDataBits runs.
        /// </summary>
        private static int[][] CreateMatrix(string dataBitsString, int modulesNumberPerSide, int versionNumber, QRCodeErrorCorrectionLevel level)
        {
            byte mask = CalculateMask(dataBitsString, modulesNumberPerSide, (int)level, versionNumber);
            int[][] functionPatternsMatrix = CreateFunctionPatternsMatrix(modulesNumberPerSide, versionNumber);
            functionPatternsMatrix = FillFormatInfo((int)level, mask, functionPatternsMatrix);
            functionPatternsMatrix = FillVersionInfo(versionNumber, functionPatternsMatrix);
            functionPatternsMatrix = FillDataBits(dataBitsString, mask, functionPatternsMatrix);
            return functionPatternsMatrix;
        }

        /// <summary>
        /// Order matters. Finders and separators come first, then the single dark module, then
        /// alignment patterns, which skip centres already written. Timing comes last and keeps any
        /// 0 or 1 already in its path.
        /// </summary>
        private static int[][] CreateFunctionPatternsMatrix(int modulesNumberPerSide, int version)
        {
            int[][] initialMatrix = CreateEmptyMatrix(modulesNumberPerSide);
            initialMatrix = FillFinderPatternsAndSeparators(initialMatrix);
            // Fixed dark module at [len-8][8], written before the transpose that FillDataBits
            // applies at the end.
            initialMatrix[initialMatrix.Length - 8][8] = 1;
            initialMatrix = FillAlignmentPatterns(version, initialMatrix);
            initialMatrix = FillTimingPatterns(initialMatrix);
            return initialMatrix;
        }

        /// <summary>
        /// Writes alternating modules along index 6 in both directions, from 8 up to len-9, so the
        /// finder areas at both ends are left alone.
        /// </summary>
        private static int[][] FillTimingPatterns(int[][] matrix)
        {
            for (int i = 8; i < matrix.Length - 8; i++)
            {
                // Any value other than empty, InvalidValue, 0 or 1 here means an earlier step
                // wrote something unexpected, and EncodingError is thrown.
                if ((matrix[i][6] != EmptyCell && matrix[i][6] != InvalidValue && matrix[i][6] != 0 && matrix[i][6] != 1) ||
                    (matrix[6][i] != EmptyCell && matrix[6][i] != InvalidValue && matrix[6][i] != 0 && matrix[6][i] != 1))
                {
                    string exceptionMessage = SR.GetString("EncodingError");
                    throw new ArgumentException(exceptionMessage);
                }
                // Alternation starts with 1: i = 8 gives 1, i = 9 gives 0, and so on.
                int currentValue = (i + 1) % 2;

                // Cells already written by an alignment pattern are kept as they are.
                if (matrix[i][6] == EmptyCell)
                {
                    matrix[i][6] = currentValue;
                }
                if (matrix[6][i] == EmptyCell)
                {
                    matrix[6][i] = currentValue;
                }
            }
            return matrix;
        }

        /// <summary>
        /// Version 1 has no alignment patterns. From version 2 on, each pairing of two centre
        /// coordinates from the table is tried as a centre.
        /// </summary>
        private static int[][] FillAlignmentPatterns(int version, int[][] matrix)
        {
            if (version >= 2)
            {

                int lookupTableIndex = version - 1;
                // Row version-1 of the table lists the centre coordinates for this version.
                int[] alignmentIndexes = QRCodeAlgorithm.AlignmentPatternsIndexes[lookupTableIndex];

                int iterationLimit = QRCodeAlgorithm.AlignmentPatternsIndexes[lookupTableIndex].Length;
                for (int i = 0; i < iterationLimit; i++)
                {
                    for (int j = 0; j < iterationLimit; j++)
                    {
                        int matrixRowIndex = alignmentIndexes[i];
                        int matrixColumnIndex = alignmentIndexes[j];

                        // A centre already written by an earlier step is skipped entirely.
                        if (matrix[matrixRowIndex][matrixColumnIndex] == EmptyCell)
                        {
                            // Top-left of the 5x5 block, two modules up and left of the centre.
                            // Cells already written inside the block are kept.
                            int x = matrixColumnIndex - 2;
                            int y = matrixRowIndex - 2;
                            for (int m = 0; m < 5; m++)
                            {
                                for (int k = 0; k < 5; k++)
                                {
                                    if (matrix[y + m][x + k] == EmptyCell)
                                    {
                                        matrix[y + m][x + k] = QRCodeAlgorithm.AlignmentPattern[m][k];
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return matrix;
        }

        /// <summary>
        /// Places finders at three corners: the origin, x = len - width with y = 0, and x = 0 with
        /// y = len - width. Horizontal strips then go along row width-1 and row len-width, and
        /// vertical strips at column index equal to the vertical pattern's length and at len -
        /// length - 1. Each strip throws when it lands on a written cell, so strips may not overlap
        /// finders or each other.
        /// </summary>
        private static int[][] FillFinderPatternsAndSeparators(int[][] matrix)
        {
            int finderPatterWidth = QRCodeAlgorithm.FinderPattern[0].Length;

            matrix = FillFinderPattern(0, 0, matrix);
            matrix = FillFinderPattern(matrix.Length - finderPatterWidth, 0, matrix);
            matrix = FillFinderPattern(0, matrix.Length - finderPatterWidth, matrix);


            int horizontalSeparatorWidth = QRCodeAlgorithm.HorizontalSeparatorPattern[0].Length;
            matrix = FillHorizontalSeparationPattern(0, horizontalSeparatorWidth - 1, matrix);
            matrix = FillHorizontalSeparationPattern(matrix.Length - horizontalSeparatorWidth, horizontalSeparatorWidth - 1, matrix);
            matrix = FillHorizontalSeparationPattern(0, matrix.Length - horizontalSeparatorWidth, matrix);


            int verticalSeparatorWidth = QRCodeAlgorithm.VerticalSeparatorPattern.Length;
            matrix = FillVerticalSeparationPattern(verticalSeparatorWidth, 0, matrix);
            matrix = FillVerticalSeparationPattern(matrix.Length - verticalSeparatorWidth - 1, 0, matrix);
            matrix = FillVerticalSeparationPattern(verticalSeparatorWidth, matrix.Length - verticalSeparatorWidth, matrix);
            return matrix;
        }

        /// <summary>
        /// Writes a 7-cell strip down column xIndex from row yIndex, throwing EncodingError when a
        /// cell is already written.
        /// </summary>
        private static int[][] FillVerticalSeparationPattern(int xIndex, int yIndex, int[][] matrix)
        {
            for (int i = 0; i < 7; i++)
            {
                if (matrix[yIndex + i][xIndex] != EmptyCell)
                {
                    string exceptionMessage = SR.GetString("EncodingError");
                    throw new ArgumentException(exceptionMessage);
                }
                matrix[yIndex + i][xIndex] = QRCodeAlgorithm.VerticalSeparatorPattern[i][0];
            }
            return matrix;
        }

        /// <summary>
        /// Writes an 8-cell strip along row yIndex from column xIndex, with the same overlap check.
        /// </summary>
        private static int[][] FillHorizontalSeparationPattern(int xIndex, int yIndex, int[][] matrix)
        {
            for (int i = 0; i < 8; i++)
            {
                if (matrix[yIndex][xIndex + i] != EmptyCell)
                {
                    string exceptionMessage = SR.GetString("EncodingError");
                    throw new ArgumentException(exceptionMessage);
                }
                matrix[yIndex][xIndex + i] = QRCodeAlgorithm.HorizontalSeparatorPattern[0][i];
            }
            return matrix;
        }

        /// <summary>
        /// Copies the 7x7 finder pattern with its top-left at (xIndex, yIndex), overwriting
        /// whatever the cells held.
        /// </summary>
        private static int[][] FillFinderPattern(int xIndex, int yIndex, int[][] matrix)
        {
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < 7; j++)
                {
                    matrix[yIndex + i][xIndex + j] = QRCodeAlgorithm.FinderPattern[i][j];
                }
            }
            return matrix;
        }
        
        /// <summary>
        /// Places the 15 format bits twice, reading bit i from the end of the array so i = 0 is the
        /// last bit. The first copy goes to the cell that FormatInfoCells[i] lists as (column,
        /// row). The second runs along index 8, at columns len-1 down to len-8 for i 0–7 and rows
        /// len-7 to len-1 for i 8–14.
        /// </summary>
        private static int[][] FillFormatInfo(int level, int mask, int[][] matrix)
        {
             byte[] formatInfo = CreateFormatInfo(level, mask);
            for (int i = 0; i < formatInfo.Length; i++)
            {
                byte formatInfoBit = formatInfo[formatInfo.Length - 1 - i];
                
                int columnIndex = QRCodeAlgorithm.FormatInfoCells[i][0];
                int rowIndex = QRCodeAlgorithm.FormatInfoCells[i][1]; 
                matrix[rowIndex][columnIndex] = formatInfoBit;

                if (i < 8)
                {
                    int switchedColumnIndex = matrix.Length - i - 1;
                    matrix[8][switchedColumnIndex] = formatInfoBit;
                }
                else
                {
                    int switchedRowIndex = matrix.Length - 7 + (i - 8);
                    matrix[switchedRowIndex][8] = formatInfoBit;
                }
            }
            
            return matrix;
        }

        /// <summary>
        /// Builds 15 bits: the level shifted left three bits and ORed with the mask, padded to 5
        /// bits, then 10 check bits from Bch.GetBchCode. The result is combined bit by bit with a
        /// fixed 15-bit string through GfArithmetics.CalculateSumOfBits. Example: level 1 with mask
        /// 5 gives 8 | 5 = 13, written 01101.
        /// </summary>
        private static byte[] CreateFormatInfo(int level, int mask)
        {
            StringBuilder formatInfoData = new StringBuilder();
            int data = (level << 3) | mask;
            string length5Data = data.ToString();

            formatInfoData.Append(BarcodeAlgorithm.BaseConvert(2, length5Data, 10).PadLeft(5, '0'));

            int bchCode = Bch.GetBchCode(data, 1335);
            string bchCodeString = bchCode.ToString();
            formatInfoData.Append(BarcodeAlgorithm.BaseConvert(2,bchCodeString, 10).PadLeft(10, '0'));

            string formatInfoMask = BarcodeAlgorithm.BaseConvert(2, 21522.ToString(), 10).PadLeft(15, '0');

            byte[] result = GfArithmetics.CalculateSumOfBits(GetBitsArray(formatInfoData.ToString()), GetBitsArray(formatInfoMask));
            return result;
        }

        /// <summary>
        /// Turns a string of '0' and '1' characters into one byte per character holding 0 or 1.
        /// </summary>
        private static byte[] GetBitsArray(string bits)
        {
            byte[] bitsArray = new byte[bits.Length];
            for(int i = 0; i < bits.Length; i++)
            {
                bitsArray[i] = (byte)int.Parse((bits[i].ToString()));
            }
            return bitsArray;
        }

        /// <summary>
        /// Only versions 7 and up carry version bits. The 18 characters are read from the last one
        /// backward, three per step, into two mirrored 6x3 blocks at [len-11+i][j] and
        /// [j][len-11+i]. So the last character lands at [len-11][0] and [0][len-11].
        /// </summary>
        private static int[][] FillVersionInfo(int version, int[][] matrix)
        {
            if (version >= 7)
            {
                string versionInfo = CreateVersionInfo(version);
                int versionInfoPosition = 17;
                for (int j = 0; j < 6; j++)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        // Subtracting 48, the code of '0', turns the character into 0 or 1.
                        int versionInfoBit = versionInfo[versionInfoPosition] - 48;
                        versionInfoPosition--;
                        matrix[matrix.Length - 11 + i][j] = versionInfoBit;
                        matrix[j][matrix.Length - 11 + i] = versionInfoBit;
                    }
                }
            }
            return matrix;
        }

        /// <summary>
        /// 18 characters: the version in 6 bits followed by the 12-bit code that Bch.GetBchCode
        /// returns.
        /// </summary>
        private static string CreateVersionInfo(int version)
        {
            StringBuilder versionInfo = new StringBuilder();
            versionInfo.Append(BarcodeAlgorithm.BaseConvert(2, version.ToString(), 10).PadLeft(6, '0'));
            int bchCode = Bch.GetBchCode(version, 7973);
            versionInfo.Append(BarcodeAlgorithm.BaseConvert(2, bchCode.ToString(), 10).PadLeft(12, '0'));
            return versionInfo.ToString();
        }

        /// <summary>
        /// Lays data bits in two-column strips from the bottom-right corner, moving up first and
        /// reversing direction on each new strip. Within a row the right column comes before the
        /// left. Each bit is flipped where QRMask says the mask applies.
        /// </summary>
        private static int[][] FillDataBits(string dataBits, byte mask, int[][] matrix)
        {
            int i = 0;
            int verticalStep = -1;
            int currentColumn = matrix.Length - 1;
            int currentRow = currentColumn;
            for (; currentColumn > 0; currentColumn -= 2)
            {
                // Column 6 holds the vertical timing line, so the strip shifts one left there. For
                // 21 modules the strips start at 20, 18, …, 8, then 5, 3 and 1.
                if (currentColumn == 6)
                {
                    currentColumn--;
                }
                while (currentRow >= 0 && currentRow < matrix.Length)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        int columnIndex = currentColumn - j;
                        // Only cells still empty or holding InvalidValue take data; every other
                        // cell is skipped.
                        if (matrix[currentRow][columnIndex] == EmptyCell || matrix[currentRow][columnIndex] == InvalidValue)
                        {
                            int currentBit;

                            if (i < dataBits.Length)
                            {
                                currentBit = dataBits[i] - 48;
                                i++;
                            }
                            else
                            {
                                // Cells left over after the bit string runs out take 0 before
                                // masking.
                                currentBit = 0;
                            }

                            if (QRMask.ShouldMaskTheBit(mask, currentRow, columnIndex))
                            {
                                currentBit ^= 1;
                            }

                            matrix[currentRow][columnIndex] = currentBit;
                        }
                    }
                    currentRow += verticalStep;
                }
                // When the row leaves the grid the direction flips and the row steps back inside,
                // for example from -1 to 0.
                verticalStep = -verticalStep;
                currentRow += verticalStep;
            }

            // The finished grid is returned transposed, so callers get it with its two indices
            // swapped.
            return Rotate(matrix);
        }

        /// <summary>
        /// Builds result[col][row] = matrix[row][col], a reflection across the main diagonal.
        /// Result rows are created on first use and sized from the source row length, so the input
        /// has to be square.
        /// </summary>
        private static int[][] Rotate(int[][] matrix)
        {
            int[][] rotatedMatrix = new int[matrix.Length][];
            for (int rowN = 0; rowN < matrix.Length; rowN++)
            {
                for (int colN = 0; colN < matrix[rowN].Length; colN++)
                {
                    if (rotatedMatrix[colN] == null)
                    {
                        rotatedMatrix[colN] = new int[matrix[rowN].Length];
                    }
                    rotatedMatrix[colN][rowN] = matrix[rowN][colN];
                }
            }
            return rotatedMatrix;
        }


        /// <summary>
        /// Square grid with every cell set to EmptyCell.
        /// </summary>
        private static int[][] CreateEmptyMatrix(int length)
        {
            int[][] emptyMatrix = new int[length][];
            for (int i = 0; i < length; i++)
            {
                emptyMatrix[i] = new int[length];
                for (int j = 0; j < length; j++)
                {
                    emptyMatrix[i][j] = EmptyCell;
                }
            }
            return emptyMatrix;
        }

        /// <summary>
        /// Builds a full matrix for each mask from 0 to QRMask.MaxMaskIndex and keeps the one with
        /// the lowest QRMask.GetPenalty score. Only a strictly smaller score replaces the best, so
        /// on a tie the lower mask number wins.
        /// </summary>
        private static byte CalculateMask(string dataBitsString, int modulesNumberPerSide, int level, int version)
        {
            const int maskPatternsNumber = QRMask.MaxMaskIndex + 1;
            int minPenaltyScore = int.MaxValue;
            byte optimalMask = 0;
            for (byte i = 0; i < maskPatternsNumber; i++)
            {
                int[][] matrix = CreateFunctionPatternsMatrix(modulesNumberPerSide, version);
                matrix = FillFormatInfo(level, i, matrix);
                matrix = FillVersionInfo(version, matrix);
                matrix = FillDataBits(dataBitsString, i, matrix);
                int penaltyScore = QRMask.GetPenalty(matrix);
                if (penaltyScore < minPenaltyScore)
                {
                    minPenaltyScore = penaltyScore;
                    optimalMask = i;
                }
            }
            return optimalMask;
        }

        /// <summary>
        /// Converts the 8-bit strings to integers and finds how many blocks the layout holds. It
        /// hands both to QRReedSolomon, then turns the returned codewords back into 8-bit strings.
        /// </summary>
        private string[] AddErrorCorrectionCodewords(string[] maxDataCodewords, int maxCodewordsNumber, byte[] rsEccCodewords, byte[] rsBlockOrderTemp)
        {
            int i = 0;
            int[] dataInInts = new int[maxDataCodewords.Length];

            foreach (string str in maxDataCodewords)
            {
                // Each 8-character bit string becomes its integer value through BaseConvert.
                dataInInts[i] = int.Parse(BarcodeAlgorithm.BaseConvert(10, str, 2));
                i++;
            }

            byte numRsBlocks = 1;
            byte blockN;
            // The block count is the first index, from 1, at which the layout array ends or holds
            // zero. {x, y, 0, …} gives 2 and a one-byte array gives 1; if neither happens below
            // 128, the count stays 1.
            for (blockN = 1; blockN < 128; blockN++)
            {
                if (rsBlockOrderTemp.Length == blockN || rsBlockOrderTemp[blockN] == 0)
                {
                    numRsBlocks = blockN;
                    break;
                }
            }

            int[] rsBlockOrder = new int[numRsBlocks];
            Array.Copy(rsBlockOrderTemp, 0, rsBlockOrder, 0, numRsBlocks);

            QRReedSolomon rsEncoder = new QRReedSolomon();
            // The first byte of the error correction line goes to the encoder together with the
            // block layout and the data and total codeword counts.
            int[] rsCodewords = rsEncoder.GenerateErrorCorrectionCodewords(dataInInts, rsEccCodewords[0], rsBlockOrder, maxDataCodewords.Length, maxCodewordsNumber);
            
            // A null result from the encoder is passed on as null.
            if (rsCodewords == null)
            {
                return null;
            }

            // The output is sized to the total codeword count, and each returned value becomes an
            // 8-bit string.
            string[] correctedData = new string[maxCodewordsNumber];
            for (int rsN = 0; rsN < rsCodewords.Length; rsN++)
            {
                correctedData[rsN] = BarcodeAlgorithm.BaseConvert(2, rsCodewords[rsN].ToString(), 10).PadLeft(8, '0');
            }

            return correctedData;
        }

        /// <summary>
        /// Cuts the stream into 8-bit strings and checks the count against capacity/8. The length
        /// must be a multiple of 8; GetTerminator completes the last byte unless the data already
        /// equals the capacity.
        /// </summary>
        private string[] DivideIntoCodewords(string bitStream, long maxDataBits)
        {
            int i = 0;
            string[] dataCodewords = new string[bitStream.Length / 8];
            for (; i < bitStream.Length; i += 8)
            {
                StringBuilder codeword = new StringBuilder();
                for (int j = 0; j < 8; j++)
                {
                    codeword.Append(bitStream[i + j]);
                }
                dataCodewords[i / 8] = codeword.ToString();
            }

            if (maxDataBits / 8 < dataCodewords.Length)
            {
                string exceptionMessage = SR.GetString("InvalidVersion");
                ArgumentException ex = new ArgumentException(exceptionMessage);
                throw ex;
            }


            return dataCodewords;
        }

        /// <summary>
        /// Fills up to capacity/8 codewords by alternating two fixed byte patterns, starting with
        /// the first. Three missing codewords become first, second, first. An array that is already
        /// full is returned as is.
        /// </summary>
        private string[] FillWidthPads(string[] codewords, long maxDataBits)
        {
            int maxNumberOfCodeWords = (int)maxDataBits / 8;
            if (codewords.Length == maxNumberOfCodeWords)
            {
                return codewords;
            }
            string[] result = new string[maxNumberOfCodeWords];
            Array.Copy(codewords, 0, result, 0, codewords.Length);
            bool first = true;
            
            for (int i = codewords.Length; i < result.Length; i++)
            {
                result[i] = first ? "11101100" : "00010001";
                first = !first;
            }
            return result;
        }

        /// <summary>
        /// Builds the segment list for a fixed mode as three strings: mode indicator, count
        /// indicator, data bits. The indicator width comes from the requested version, which may be
        /// zero for automatic, so FixEncodedData may widen it later. Undefined mode goes to
        /// EncodeMixed, which builds several such triples.
        /// </summary>
        private List<string> ConvertData(string data, SizeVersion version, EncodingMode mode)
        {
            // Version 0 falls in the first bracket here, the same as versions 1–9.
            int indicatorIndex = (int)version < 10 ? 0 : (int)version < 27 ? 1 : 2;

            // The mode's integer value selects the table row. Undefined needs no width, since
            // EncodeMixed sizes its own indicators.
            int countIndbits = (mode == EncodingMode.Undefined) ? 0 : QRCodeAlgorithm.CharacterCountIndicatorBitsNumber[(int)mode][indicatorIndex];


            List<string> encodedData = new List<string>();
            int length, terminatorLength;
            string exceptionText;
            ArgumentException ex;

            switch(mode)
            {
                case EncodingMode.Numeric:

                    // Numeric mode accepts only text made entirely of digits; anything else raises
                    // WrongCompactionMode.
                    int numberOfConsecutiveDigits = BarcodeAlgorithm.CountConsecutiveDigits(data, 0);
                    if(numberOfConsecutiveDigits != data.Length)
                    {
                        exceptionText = SR.GetString("WrongCompactionMode").Replace("{0}", "Numeric");
                        ex = new ArgumentException(exceptionText);
                        throw ex;
                    }

                    length = data.Length;
                    this.DataSize.Add(length);

                    // Bits for the last partial group: one leftover digit takes 4 bits, two take
                    // 7, none takes 0. For "12345", 5 % 3 = 2, so "45" uses 7 bits.
                    terminatorLength = length % 3 == 0 ? 0 : length % 3 == 1 ? 4 : 7;

                    encodedData.Add(((int)QRModeIndicator.Numeric).ToString().PadLeft(4, '0'));
                    encodedData.Add(BarcodeAlgorithm.BaseConvert(2, this.DataSize[0].ToString(), 10).PadLeft(countIndbits, '0'));
                    encodedData.Add(this.EncodeNumeric(data, terminatorLength));
                    break;

                case EncodingMode.Alphanumeric:
                    encodedData.Add(((int)QRModeIndicator.Alphanumeric).ToString().PadLeft(4, '0'));
                    if (this.Fnc1Mode != Fnc1Mode.None)
                    {
                        // With FNC1 on, escaping runs before counting, so the count includes
                        // doubled '%' characters.
                        data = EscapePercentCharacter(data, this.GetFnc1Character(EncodingMode.Alphanumeric), 0);
                    }
                    this.DataSize.Add(data.Length);
                    encodedData.Add(BarcodeAlgorithm.BaseConvert(2, this.DataSize[0].ToString(), 10).PadLeft(countIndbits, '0'));
                    encodedData.Add(this.EncodeAlphanumeric(data));
                    break;

                case EncodingMode.Byte:
                    encodedData.Add(((int)QRModeIndicator.Byte).ToString().PadLeft(4, '0'));
                    if (this.Fnc1Mode != Fnc1Mode.None)
                    {
                        data = EscapePercentCharacter(data, this.GetFnc1Character(EncodingMode.Byte), 0);
                    }
                    string encodedByteData = this.EncodeByte(data);
                    // Byte mode counts bytes, not characters, so a character that QrEncoding
                    // writes as two bytes counts twice.
                    int size = encodedByteData.Length / 8;

                    this.DataSize.Add(size);
                    encodedData.Add(BarcodeAlgorithm.BaseConvert(2, size.ToString(), 10).PadLeft(countIndbits, '0'));
                    encodedData.Add(encodedByteData);
                    break;

                case EncodingMode.Kanji:
                    encodedData.Add(((int)QRModeIndicator.Kanji).ToString().PadLeft(4, '0'));
                    // Kanji mode counts characters, and each character becomes 13 bits in
                    // EncodeKanji.
                    this.DataSize.Add(data.Length);
                    encodedData.Add(BarcodeAlgorithm.BaseConvert(2, this.DataSize[0].ToString(), 10).PadLeft(countIndbits, '0'));
                    encodedData.Add(this.EncodeKanji(data));
                    break;

                default:
                    return this.EncodeMixed(data, version);

            }
            return encodedData;
        }

        /// <summary>
        /// FNC1 is written as the control character 0x1D in Byte mode and as '%' in every other
        /// mode.
        /// </summary>
        private char GetFnc1Character(EncodingMode mode)
        {
            if(mode == EncodingMode.Byte)
            {
                return (char)0x1D;
            }
            return '%';
        }

        /// <summary>
        /// Returns the 8-bit application indicator. Two digits give their decimal value: "37" gives
        /// 00100101. One letter gives its character code plus 100: 'a' (97) gives 197, which is
        /// 11000101. Invalid input yields an empty string, which SetFnc1Mode turns into an
        /// exception.
        /// </summary>
        private static string GetApplicationIndicatorCodeword(string applicationIdicator)
        {
            if (QRCodeEncoder.IsApplicationIndicatorValid(applicationIdicator))
            {
                if (applicationIdicator.Length == 2)
                {
                    return BarcodeAlgorithm.BaseConvert(2, applicationIdicator, 10).PadLeft(8, '0');
                }
                else if (applicationIdicator.Length == 1)
                {
                    char alfaChar = applicationIdicator[0];
                    string value = (alfaChar + 100).ToString();
                    return BarcodeAlgorithm.BaseConvert(2, value, 10).PadLeft(8, '0');
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// currentIndex is the segment's offset in the full text, so saved positions line up with
        /// it. At a saved position the FNC1 character is written once whatever the text holds; a
        /// literal FNC1 character anywhere else is written twice. With '%', "A%B%C" and position 3
        /// saved gives "A%%B%C".
        /// </summary>
        private string EscapePercentCharacter(string data, char fnc1, int currentIndex)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                char c = this.Fnc1Positions.Contains(i + currentIndex) ? fnc1 : data[i];
                if (c.Equals(fnc1) && !this.Fnc1Positions.Contains(i + currentIndex))
                {
                    builder.Append(c);
                }
                builder.Append(c);
            }

            

            return builder.ToString();
        }

        /// <summary>
        /// Writes the ECI mode indicator followed by the number in 8, 16 or 24 bits. Below 128 it
        /// uses prefix 0 and 7 bits, below 16384 prefix 10 and 14 bits, and otherwise prefix 110
        /// and 21 bits. For example, 26 gives 0 then 0011010.
        /// </summary>
        private static string GetEciHeader(int eciNumber)
        {
            string bitsString = ((int)QRModeIndicator.Eci).ToString().PadLeft(4, '0');
            string tmpString;
            int padLength;
            if (eciNumber < 128)
            {
                padLength = 7;
                tmpString = "0";
            }
            else if (eciNumber < 16384)
            {
                padLength = 14;
                tmpString = "10";
            }
            else
            {
                padLength = 21;
                tmpString = "110";
            }

            string tmpBits = BarcodeAlgorithm.BaseConvert(2, eciNumber.ToString(), 10).PadLeft(padLength, '0');
            tmpString += tmpBits;
            
            bitsString += tmpString;
            return bitsString;
        }


        /// <summary>
        /// Plans mode runs character by character. Each step calls the look-ahead for the current
        /// mode. When that look-ahead appends a run of another mode, the plan switches to it and
        /// skips the characters the new run covers. Otherwise the character joins the current
        /// mode's run. AppendSequences then turns the runs into bits.
        /// </summary>
        private List<string> EncodeMixed(string data, SizeVersion version)
        {
            // Two parallel lists: the mode of each run and how many characters it covers.
            EncodingSequence sequence = new EncodingSequence(new List<EncodingMode>(), new List<int>());
            // SelectInitialMode reads data[0], so the text must not be empty.
            EncodingMode executableModeType = this.SelectInitialMode(data, version);

            int dataIterator = 0;
            while (dataIterator < data.Length)
            {
                // Mode of the last run, taken before the look-ahead may append a new one.
                EncodingMode lastSequenceMode = GetLastEncodingType(sequence);
                bool foundSequence = false;
                EncodingMode nextPossibleMode;
                switch (executableModeType)
                {
                    case EncodingMode.Byte:
                        // Look-ahead lengths use the requested version number, so automatic sizing
                        // (0) uses the lengths for versions 1–9.
                        sequence = this.WhileInByte(data, (int)version, dataIterator, sequence);

                        nextPossibleMode = GetLastEncodingType(sequence);
                        // A look-ahead appended a run of another mode, so the plan switches to it
                        // and advances past the characters that run already covers.
                        if ((nextPossibleMode != EncodingMode.Byte) && (nextPossibleMode != EncodingMode.Undefined))
                        {
                            executableModeType = nextPossibleMode;
                            dataIterator += sequence.BytesNumber[sequence.BytesNumber.Count - 1];
                            foundSequence = false;
                        }
                        else
                        {
                            // No switch happened, so the current character stays in the current
                            // mode.
                            foundSequence = true;
                        }
                        break;
                    case EncodingMode.Alphanumeric:
                        sequence = this.WhileInAlphanumeric(data, (int)version, dataIterator, sequence);

                        nextPossibleMode = GetLastEncodingType(sequence);
                        if ((nextPossibleMode != EncodingMode.Alphanumeric) && (nextPossibleMode != EncodingMode.Undefined))
                        {
                            executableModeType = nextPossibleMode;
                            dataIterator += sequence.BytesNumber[sequence.BytesNumber.Count - 1];
                            foundSequence = false;
                        }
                        else
                        {
                            foundSequence = true;
                        }
                        break;
                    case EncodingMode.Numeric:
                        sequence = this.WhileInNumeric(data, dataIterator, sequence);
                        nextPossibleMode = GetLastEncodingType(sequence);
                        if ((nextPossibleMode != EncodingMode.Numeric) && (nextPossibleMode != EncodingMode.Undefined))
                        {
                            executableModeType = nextPossibleMode;
                            dataIterator += sequence.BytesNumber[sequence.BytesNumber.Count - 1];
                            foundSequence = false;
                        }
                        else
                        {
                            foundSequence = true;
                        }
                        break;
                    case EncodingMode.Kanji:
                        sequence = this.WhileInKanji(data, dataIterator, sequence);
                        nextPossibleMode = GetLastEncodingType(sequence);
                        if ((nextPossibleMode != EncodingMode.Kanji) && (nextPossibleMode != EncodingMode.Undefined))
                        {
                            executableModeType = nextPossibleMode;
                            dataIterator += sequence.BytesNumber[sequence.BytesNumber.Count - 1];
                            foundSequence = false;
                        }
                        else
                        {
                            foundSequence = true;
                        }
                        break;
                }

                if (foundSequence)
                {
                    // Opens a new zero-length run when the current mode differs from the last
                    // run's, for example at the very start.
                    if (lastSequenceMode != executableModeType)
                    {
                        sequence.EncodingType.Add(executableModeType);
                        sequence.BytesNumber.Add(0);
                    }

                    // The current character is counted into the last run and the walk moves on by
                    // one.
                    sequence.BytesNumber[sequence.BytesNumber.Count - 1] = sequence.BytesNumber[sequence.BytesNumber.Count - 1] + 1;
                    dataIterator++;
                }
            }
            return this.AppendSequences(sequence, data, (int)version);
        }

        /// <summary>
        /// Turns each non-empty run into indicator, count and data strings, taking its characters
        /// from the text in order. It appends one DataSize entry per segment, so FixEncodedData can
        /// later match entry i/3 to list index i.
        /// </summary>
        private List<string> AppendSequences(EncodingSequence sequence, string data, int version)
        {
            List<string> resultData = new List<string>();

            int indicatorIndex = version < 10 ? 0 : version < 27 ? 1 : 2;

            int positionInData = 0;
            for (int i = 0; i < sequence.EncodingType.Count; i++)
            {
                // Zero-length runs produce no segment.
                if (sequence.BytesNumber[i] != 0)
                {
                    EncodingMode mode = (EncodingMode)(sequence.EncodingType[i]);

                    string currentString = data.Substring(positionInData, sequence.BytesNumber[i]);

                    // FNC1 escaping applies only to Alphanumeric and Byte runs. positionInData
                    // keeps the saved positions aligned with the run.
                    if ((mode == EncodingMode.Alphanumeric || mode == EncodingMode.Byte) && this.Fnc1Mode != Fnc1Mode.None)
                    {
                        currentString = this.EscapePercentCharacter(currentString, this.GetFnc1Character(mode), positionInData);
                    }

                    int countIndBits;
                    string encodedByteString;
                    int size;
                    switch (mode)
                    {
                        
                        case EncodingMode.Kanji:
                            resultData.Add(((int)QRModeIndicator.Kanji).ToString().PadLeft(4, '0'));
                            // Table rows are 3 for Kanji, 2 for Byte, 1 for Alphanumeric and 0 for
                            // Numeric; the column follows the version bracket.
                            countIndBits = QRCodeAlgorithm.CharacterCountIndicatorBitsNumber[3][indicatorIndex];
                            this.DataSize.Add(currentString.Length);
                            resultData.Add(BarcodeAlgorithm.BaseConvert(2, currentString.Length.ToString(), 10).PadLeft(countIndBits, '0'));
                            resultData.Add(this.EncodeKanji(currentString));
                            break;
                        case EncodingMode.Byte:
                            resultData.Add(((int)QRModeIndicator.Byte).ToString().PadLeft(4, '0'));
                            countIndBits = QRCodeAlgorithm.CharacterCountIndicatorBitsNumber[2][indicatorIndex];
                            encodedByteString = this.EncodeByte(currentString);
                            // Byte segments count encoded bytes, not characters.
                            size = encodedByteString.Length / 8;
                            this.DataSize.Add(size);
                            resultData.Add(BarcodeAlgorithm.BaseConvert(2, size.ToString(), 10).PadLeft(countIndBits, '0'));
                            resultData.Add(encodedByteString);
                            break;
                        case EncodingMode.Alphanumeric:
                            resultData.Add(((int)QRModeIndicator.Alphanumeric).ToString().PadLeft(4, '0'));
                            countIndBits = QRCodeAlgorithm.CharacterCountIndicatorBitsNumber[1][indicatorIndex];
                            this.DataSize.Add(currentString.Length);
                            resultData.Add(BarcodeAlgorithm.BaseConvert(2, currentString.Length.ToString(), 10).PadLeft(countIndBits, '0'));
                            resultData.Add(this.EncodeAlphanumeric(currentString));
                            break;
                        case EncodingMode.Numeric:
                            resultData.Add(((int)QRModeIndicator.Numeric).ToString().PadLeft(4, '0'));
                            countIndBits = QRCodeAlgorithm.CharacterCountIndicatorBitsNumber[0][indicatorIndex];
                            this.DataSize.Add(currentString.Length);
                            resultData.Add(BarcodeAlgorithm.BaseConvert(2, currentString.Length.ToString(), 10).PadLeft(countIndBits, '0'));
                            int length = currentString.Length;
                            // Same last-group widths as in ConvertData: a remainder of 1 gives 4
                            // bits, 2 gives 7, and 0 gives none.
                            int bitsToFill = length % 3 == 0 ? 0 : length % 3 == 1 ? 4 : 7;
                            resultData.Add(this.EncodeNumeric(currentString, bitsToFill));
                            break;
                    }
                    positionInData += currentString.Length;
                }
            }
            return resultData;
        }

        /// <summary>
        /// Kanji mode considers only a switch to Byte. A character that is not Kanji, gives fewer
        /// than two Shift_JIS bytes and exactly one QrEncoding byte opens a Byte run of 1. In every
        /// other case nothing is appended and the character stays in the Kanji run.
        /// </summary>
        private EncodingSequence WhileInKanji(string data, int ptr, EncodingSequence sequence)
        {
            if (data.Length <= ptr)
            {
                return sequence;
            }
            string currentChar = data.Substring(ptr, 1);
            if (!this.AreAllKanji(currentChar))
            {
                byte[] currentBytes = this.KanjiEncoding.GetBytes(currentChar);

                if (currentBytes.Length < 2)
                {
                    currentBytes = this.QrEncoding.GetBytes(currentChar);
                    if (currentBytes.Length == 1 && QRCodeEncoder.IsAscii(currentBytes[0]))
                    {
                        sequence.EncodingType.Add(EncodingMode.Byte);
                        sequence.BytesNumber.Add(1);
                    }
                    return sequence;
                }
            }
            return sequence;
        }

        /// <summary>
        /// Numeric mode checks only the current character. A Kanji lead byte opens a Kanji run of
        /// 1; otherwise a byte that belongs only to Byte opens a Byte run of 1, and one that is
        /// only alphanumeric opens an Alphanumeric run of 1. A digit appends nothing.
        /// </summary>
        private EncodingSequence WhileInNumeric(string data, int start, EncodingSequence sequence)
        {
            if (data.Length <= start)
            {
                return sequence;
            }

            bool found = false;
            byte[] currentByte = this.KanjiEncoding.GetBytes(data[start].ToString());
            bool couldBeKanji = CouldBeKanji();
            
            if (couldBeKanji && AreBytesKanjiEncodable(currentByte))
            {
                sequence.EncodingType.Add(EncodingMode.Kanji);
                sequence.BytesNumber.Add(1);
                found = true;
            }

            byte[] bytes = this.QrEncoding.GetBytes(data[start].ToString());
            // Only the first encoded byte is tested. A character that encodes to nothing yields
            // InvalidValue, which every subset test rejects.
            int tmpValue = (bytes.Length > 0) ? (int)bytes[0] : InvalidValue;
            if (!found && QRCodeEncoder.IsInByteExclSubset(tmpValue))
            {
                sequence.EncodingType.Add(EncodingMode.Byte);
                sequence.BytesNumber.Add(1);
                found = true;
            }
            if (!found && QRCodeEncoder.IsInAlphanumericExclSubset(tmpValue))
            {
                sequence.EncodingType.Add(EncodingMode.Alphanumeric);
                sequence.BytesNumber.Add(1);
            }

            return sequence;
        }

        /// <summary>
        /// Switches on a Kanji lead byte or a Byte-only character, one character at a time.
        /// Otherwise it looks ahead 13, 15 or 17 characters by version bracket. When all of those
        /// are digits and the character right after them is alphanumeric but not a digit, it opens
        /// a Numeric run of that length. With version below 10, "1234567890123A" at start 0 gives a
        /// Numeric run of 13.
        /// </summary>
        private EncodingSequence WhileInAlphanumeric(string data, int version, int start, EncodingSequence sequence)
        {
            if (data.Length <= start)
            {
                return sequence;
            }

            bool found = false;
            bool couldBeKanji = this.CouldBeKanji();
            byte[] currentByte = this.KanjiEncoding.GetBytes(data[start].ToString());
            
            if (couldBeKanji && AreBytesKanjiEncodable(currentByte))
            {
                sequence.EncodingType.Add(EncodingMode.Kanji);
                sequence.BytesNumber.Add(1);
                found = true;
            }

            byte[] bytes = this.QrEncoding.GetBytes(data[start].ToString());
            int tmpValue = (bytes.Length > 0) ? (int)bytes[0] : InvalidValue;

            if (!found && QRCodeEncoder.IsInByteExclSubset(tmpValue))
            {
                sequence.EncodingType.Add(EncodingMode.Byte);
                sequence.BytesNumber.Add(1);
                found = true;
            }

            // The digit check runs even when a switch was already found, but its result is used
            // only when none was.
            int charsNumberToCheck = GetCharsNumberByVersion(new[] { 13, 15, 17 }, version);
            int resultBytes = this.CheckBytesTypeByVersion(charsNumberToCheck, "N", data, start);



            // A digit run that reaches the end of the text, with no character after it, does not
            // trigger the switch.
            if (!found && data.Length > charsNumberToCheck + start)
            {
                
                bytes = this.QrEncoding.GetBytes(data[start + charsNumberToCheck].ToString());
                tmpValue = (bytes.Length > 0) ? (int)bytes[0] : InvalidValue;
                if (resultBytes == AllInclusive && QRCodeEncoder.IsInAlphanumericExclSubset(tmpValue))
                {
                    sequence.EncodingType.Add(EncodingMode.Numeric);
                    sequence.BytesNumber.Add(charsNumberToCheck);
                }
            }

            return sequence;
        }


        /// <summary>
        /// Tries switches in a fixed order, each only if no earlier one matched. A Kanji lead byte
        /// opens Kanji 1. 11, 15 or 16 letters, symbols or digits open an Alphanumeric run. 6, 8 or
        /// 9 digits followed by a Byte-only character open Numeric. 6, 7 or 8 digits followed by an
        /// alphanumeric character or a digit open Numeric. With version below 10, "123456,x" fails
        /// the 11-character check, since it is too short, and gives Numeric 6 because ',' is
        /// Byte-only.
        /// </summary>
        private EncodingSequence WhileInByte(string data, int version, int start, EncodingSequence sequence)
        {
            if (data.Length <= start)
            {
                return sequence;
            }
            
            bool couldBeKanji = this.CouldBeKanji();
            bool found = false;
            byte[] currentByte = this.KanjiEncoding.GetBytes(data[start].ToString());
            if (couldBeKanji && AreBytesKanjiEncodable(currentByte))
            {
                sequence.EncodingType.Add(EncodingMode.Kanji);
                sequence.BytesNumber.Add(1);
                found = true;
            }

            int charsNumberToCheck = GetCharsNumberByVersion(new[] { 11, 15, 16 }, version);
            int resultBytes = this.CheckBytesTypeByVersion(charsNumberToCheck, "EA", data, start);
            if (!found && resultBytes == AllInclusive)
            {
                sequence.EncodingType.Add(EncodingMode.Alphanumeric);
                sequence.BytesNumber.Add(charsNumberToCheck);
                found = true;
            }

            charsNumberToCheck = GetCharsNumberByVersion(new[] { 6, 8, 9 }, version);
            resultBytes = this.CheckBytesTypeByVersion(charsNumberToCheck, "N", data, start);
            if (!found && data.Length > start + charsNumberToCheck)
            {
                byte[] bytes = this.QrEncoding.GetBytes(data[start + charsNumberToCheck].ToString());
                int tmpValue = (bytes.Length > 0) ? (int)bytes[0] : InvalidValue;
                if (resultBytes == AllInclusive && QRCodeEncoder.IsInByteExclSubset(tmpValue))
                {
                    sequence.EncodingType.Add(EncodingMode.Numeric);
                    sequence.BytesNumber.Add(charsNumberToCheck);
                    found = true;
                }
            }

            charsNumberToCheck = GetCharsNumberByVersion(new[] { 6, 7, 8 }, version);
            resultBytes = this.CheckBytesTypeByVersion(charsNumberToCheck, "N", data, start);
            if (!found && data.Length > start + charsNumberToCheck)
            {
                byte[] bytes = this.QrEncoding.GetBytes(data[start + charsNumberToCheck].ToString());
                int tmpValue = (bytes.Length > 0) ? (int)bytes[0] : InvalidValue;
                if (resultBytes == AllInclusive)
                {
                    if (QRCodeEncoder.IsInAlphanumericExclSubset(tmpValue) || QRCodeEncoder.IsInNumericExclSubset(tmpValue))
                    {
                        sequence.EncodingType.Add(EncodingMode.Numeric);
                        sequence.BytesNumber.Add(charsNumberToCheck);
                    }
                }
            }
            return sequence;
        }

        /// <summary>
        /// Picks the entry for versions below 10, below 27, or the rest. Version 0 falls in the
        /// first bracket.
        /// </summary>
        private static int GetCharsNumberByVersion(int[] vesrionApplicableArray, int version)
        {
            int charsNumberToCheck;
            if (version < 10)
            {
                charsNumberToCheck = vesrionApplicableArray[0];
            }
            else if (version < 27)
            {
                charsNumberToCheck = vesrionApplicableArray[1];
            }
            else
            {
                charsNumberToCheck = vesrionApplicableArray[2];
            }
            return charsNumberToCheck;
        }

        /// <summary>
        /// Returns Undefined when no run exists yet, which EncodeMixed treats as no switch.
        /// </summary>
        private static EncodingMode GetLastEncodingType(EncodingSequence encodingSequence)
        {
            if (encodingSequence.EncodingType.Count == 0)
            {
                return EncodingMode.Undefined;
            }
            return (EncodingMode)encodingSequence.EncodingType[encodingSequence.EncodingType.Count - 1];
        }

        /// <summary>
        /// Picks the mode for the first character. Kanji is chosen when every character is Kanji.
        /// Text with any Kanji lead byte starts in Byte or Kanji depending on the first character.
        /// An alphanumeric-only first character starts Alphanumeric unless a Byte-only character
        /// soon follows. A digit starts Numeric unless a Byte-only or alphanumeric-only character
        /// soon follows. Anything else starts in Byte.
        /// </summary>
        private EncodingMode SelectInitialMode(string data, SizeVersion version)
        {
            int charsNumberToCheck;
            int bytesType;
            bool couldBeKanji = CouldBeKanji();

            if (couldBeKanji && this.HasKanjiCharacters(data) && this.AreAllKanji(data))
            {
                return EncodingMode.Kanji;
            }
            
            // AreBytesKanjiEncodable is true when any even-offset byte of the whole text is a
            // Kanji lead byte. The first character then decides between Byte and Kanji.
            if (couldBeKanji && AreBytesKanjiEncodable(this.KanjiEncoding.GetBytes(data)))
            {
                if (!this.HasKanjiCharacters(data[0].ToString()))
                {
                    return EncodingMode.Byte;
                }

                return EncodingMode.Kanji;

            }
            // data[0] is tested by its character code, not its encoded byte.
            if (QRCodeEncoder.IsInAlphanumericExclSubset(data[0]))
            {
                charsNumberToCheck = GetCharsNumberByVersion(new[] { 6, 7, 8 }, (int)version);
                // Checks 6, 7 or 8 characters after the first for letters, symbols or digits and
                // returns the first byte that fails.
                bytesType = this.CheckBytesTypeByVersion(charsNumberToCheck, "EA", data.Substring(1, data.Length - 1), 0);
                if (bytesType != AllInclusive && bytesType != InvalidValue && IsInByteExclSubset(bytesType))
                {
                    return EncodingMode.Byte;
                }
                // When too few characters remain for the look-ahead, the rest of the text is
                // checked instead.
                if (bytesType == InvalidValue)
                {
                    bytesType = this.CheckBytesTypeByVersion(data.Length - 1, "EA", data.Substring(1, data.Length - 1), 0);
                    // AllInclusive is negative, so it fails IsInByteExclSubset and the choice
                    // falls through to Alphanumeric.
                    if (QRCodeEncoder.IsInByteExclSubset(bytesType))
                    {
                        return EncodingMode.Byte;
                    }
                }
                return EncodingMode.Alphanumeric;
            }
            if (QRCodeEncoder.IsInNumericExclSubset(data[0]))
            {
                // For a digit start, a Byte-only character within the next 4 or 5 characters wins
                // first. Only after that is an alphanumeric-only character within 7, 8 or 9
                // characters considered.
                charsNumberToCheck = GetCharsNumberByVersion(new[] { 4, 4, 5 }, (int)version);
                bytesType = this.CheckBytesTypeByVersion(charsNumberToCheck, "N", data.Substring(1, data.Length - 1), 0);
                if (bytesType != InvalidValue && bytesType != AllInclusive && QRCodeEncoder.IsInByteExclSubset(bytesType))
                {
                    return EncodingMode.Byte;
                }
                
                if (bytesType == InvalidValue)
                {
                    bytesType = this.CheckBytesTypeByVersion(data.Length - 1, "N", data.Substring(1, data.Length - 1), 0);
                    if (QRCodeEncoder.IsInByteExclSubset(bytesType))
                    {
                        return EncodingMode.Byte;
                    }
                }

                charsNumberToCheck = GetCharsNumberByVersion(new[] { 7, 8, 9 }, (int)version);
                bytesType = this.CheckBytesTypeByVersion(charsNumberToCheck, "N", data.Substring(1, data.Length - 1), 0);
                if (bytesType != InvalidValue && bytesType != AllInclusive && QRCodeEncoder.IsInAlphanumericExclSubset(bytesType))
                {
                    return EncodingMode.Alphanumeric;
                }

                if (bytesType == InvalidValue)
                {
                    bytesType = this.CheckBytesTypeByVersion(data.Length - 1, "N", data.Substring(1, data.Length - 1), 0);
                    if (QRCodeEncoder.IsInAlphanumericExclSubset(bytesType))
                    {
                        return EncodingMode.Alphanumeric;
                    }
                }
                return EncodingMode.Numeric;
            }
           
           // A first character that is neither alphanumeric nor a digit, such as a lowercase
           // letter, starts in Byte mode.
           return EncodingMode.Byte;
        }

        /// <summary>
        /// Kanji is considered only when QrEncoding's name is exactly "iso-8859-1" or "shift_jis".
        /// The IEncoding Name takes priority over WebName, and a missing encoding yields an empty
        /// name and false.
        /// </summary>
        private bool CouldBeKanji()
        {
            string encodingWebName = string.Empty;
            IEncoding encInterface = this.QrEncoding as IEncoding;
            if (encInterface != null)
            {
                encodingWebName = encInterface.Name;
            }
            else
            {
                Encoding enc = this.QrEncoding;
                if (enc != null)
                {
                    encodingWebName = this.QrEncoding.WebName;
                }
            }
            return encodingWebName.Equals("iso-8859-1") || encodingWebName.Equals("shift_jis");
        }

        /// <summary>
        /// Tests the first charsNumberToCheck bytes of the text from start against a subset named
        /// by mode: "B" any byte, "EB" Byte-only, "K" Kanji pairs, "A" alphanumeric without digits,
        /// "EA" alphanumeric or digit, "N" digit. It returns the first failing byte value, or
        /// AllInclusive when all pass. Example: 3 bytes of "12A4" in "N" mode return 65 for 'A'.
        /// </summary>
        private int CheckBytesTypeByVersion(int charsNumberToCheck, string mode, string data, int start)
        {
            if (start + charsNumberToCheck > data.Length)
            {
                // Too few characters left for the check yields InvalidValue rather than a byte
                // value.
                return InvalidValue;
            }

            byte[]kanjiBytes = new byte[data.Length*2];
            bool kanjiBytesOK = false;
            
            if (mode.Equals("K"))
            {
                string kanjiCheckString = data.Substring(start, charsNumberToCheck);
                kanjiBytes = this.KanjiEncoding.GetBytes(kanjiCheckString);
                // Kanji checking needs exactly two Shift_JIS bytes per character in the range;
                // otherwise the first checked byte is reported.
                kanjiBytesOK = kanjiBytes.Length == (kanjiCheckString.Length * 2);
            }
            

            byte[] bytes = this.QrEncoding.GetBytes(data.Substring(start));

            for (int i = 0; i < charsNumberToCheck; i++)
            {
                int checkByte = bytes[i];
                if (mode.Equals("B") && !QRCodeEncoder.IsAscii(checkByte))
                {
                    return checkByte;
                }
                if (mode.Equals("EB") && !QRCodeEncoder.IsInByteExclSubset(checkByte))
                {
                    return checkByte;
                }
                if (mode.Equals("K") && (!kanjiBytesOK || !QRCodeEncoder.AreBytesKanjiEncodable(new byte[] { kanjiBytes[2*i], kanjiBytes[2*i + 1] })))
                {
                    return checkByte;
                }
                if (mode.Equals("A") && !QRCodeEncoder.IsInAlphanumericExclSubset(checkByte))
                {
                    return checkByte;
                }
                if (mode.Equals("EA") && !(QRCodeEncoder.IsInAlphanumericExclSubset(checkByte) || QRCodeEncoder.IsInNumericExclSubset(checkByte)))
                {
                    return checkByte;
                }
                if (mode.Equals("N") && !QRCodeEncoder.IsInNumericExclSubset(checkByte))
                {
                    return checkByte;
                }
                
            }
            return AllInclusive;
        }

        /// <summary>
        /// Rejects text when any Shift_JIS pair does not start with a Kanji lead byte, raising
        /// WrongCompactionMode, and then packs the pairs.
        /// </summary>
        private string EncodeKanji(string data)
        {
            if (!this.AreAllKanji(data))
            {
                throw new ArgumentException(SR.GetString("WrongCompactionMode").Replace("{0}", "Kanji"));
            }
            
            byte[] dataBytes = this.KanjiEncoding.GetBytes(data);
            return EncodeKanjiBytes(dataBytes);
        }

        /// <summary>
        /// Each byte pair forms a 16-bit code. Codes 0x8140–0x9FFC subtract 0x8140 and codes
        /// 0xE040–0xEBDF subtract 0xC140. The high byte of the result times 0xC0 plus its low byte
        /// gives a 13-bit value. Example: 0x935F becomes 0x121F, then 18 × 192 + 31 = 3487, written
        /// 0110110011111. Codes outside both ranges throw.
        /// </summary>
        private static string EncodeKanjiBytes(byte[] dataBytes)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0, bytesLength = dataBytes.Length; i < bytesLength; i += 2)
            {
                
                int byte1 = dataBytes[i] & 0xFF;
                int byte2 = dataBytes[i + 1] & 0xFF;
                int code = (byte1 << 8) | byte2;
                int subtracted = -1;
                
                if (code >= 0x8140 && code <= 0x9ffc)
                {
                    subtracted = code - 0x8140;
                }
                else if (code >= 0xe040 && code <= 0xebdf)
                {
                    subtracted = code - 0xc140;
                }
                if (subtracted == -1)
                {
                    throw new ArgumentException("Invalid byte sequence");
                }

                int encoded = ((subtracted >> 8) * 0xc0) + (subtracted & 0xff);
                sb.Append(BarcodeAlgorithm.BaseConvert(2, encoded.ToString(), 10).PadLeft(13, '0'));
            }
            return sb.ToString();
        }

        private string EncodeByte(string data)
        {
            return EncodeByteBytes(this.QrEncoding.GetBytes(data));
        }

        /// <summary>
        /// Writes each byte as 8 bits, zero-padded on the left.
        /// </summary>
        private static string EncodeByteBytes(byte[] dataBytes)
        {
            StringBuilder encodedData = new StringBuilder();
            foreach (byte b in dataBytes)
            {
                encodedData.Append(BarcodeAlgorithm.BaseConvert(2, (b & 0xFF).ToString(), 10).PadLeft(8, '0'));
            }
            
            return encodedData.ToString();
        }
        
        private string EncodeNumeric(string data, int bitsToFill)
        {
            byte[] bytes = this.QrEncoding.GetBytes(data);
            return EncodeNumericBytes(bytes, bitsToFill);
        }

        /// <summary>
        /// Reads the bytes as characters and writes each group of three as its decimal value in 10
        /// bits, and a shorter last group in bitsToFill bits. For "12345", "123" gives 0001111011
        /// and "45" gives 0101101.
        /// </summary>
        private static string EncodeNumericBytes(byte[] dataBytes, int bitsToFill)
        {
            StringBuilder encodedData = new StringBuilder();
            
            int position = 0;
            while (position < dataBytes.Length)
            {
                int nLeft = dataBytes.Length - position;
                string toEncode = string.Empty;
                if (nLeft >= 3)
                {
                    toEncode = string.Concat((char)dataBytes[position], (char)dataBytes[position + 1], (char)dataBytes[position + 2]);
                    encodedData.Append(BarcodeAlgorithm.BaseConvert(2, toEncode, 10).PadLeft(10, '0'));
                    position += 3;
                }
                else
                {
                    for (int i = 0; i < nLeft; i++)
                    {
                        toEncode = string.Concat(toEncode, (char)dataBytes[position + i]);
                    }
                    encodedData.Append(BarcodeAlgorithm.BaseConvert(2, toEncode, 10).PadLeft(bitsToFill, '0'));
                    break;
                }
            }
            return encodedData.ToString();
        }

        private string EncodeAlphanumeric(string data)
        {
            byte[] bytes = this.QrEncoding.GetBytes(data);
            return EncodeAlphanumericBytes(bytes);
        }

        /// <summary>
        /// Rejects any byte that is neither alphanumeric nor a digit, then writes pairs as first ×
        /// 45 + second in 11 bits and a lone last value in 6 bits. For "AC-", 10 × 45 + 12 = 462
        /// gives 00111001110 and '-' (41) gives 101001.
        /// </summary>
        private static string EncodeAlphanumericBytes(byte[] dataBytes)
        {
            Dictionary<byte, int> encodedValues = new Dictionary<byte, int>();
            foreach (byte b in dataBytes)
            {
                if (!(QRCodeEncoder.IsInAlphanumericExclSubset(b) || QRCodeEncoder.IsInNumericExclSubset(b)))
                {
                    string exceptionText = SR.GetString("WrongCompactionMode").Replace("{0}", "Alphanumeric");
                    throw new ArgumentException(exceptionText); 
                }
                // Values are cached per byte value, so repeated characters are mapped only once.
                encodedValues[b] = EncodeAlphanumericValue(b);
            }

            StringBuilder encodedData = new StringBuilder();
            int position = 0;
            while (position < dataBytes.Length)
            {
                int encoded;
                if ((dataBytes.Length - position) >= 2)
                {
                    byte[] toEncode = { dataBytes[position], dataBytes[position + 1] };
                    encoded = encodedValues[toEncode[0]] * 45 + encodedValues[toEncode[1]];
                    position += 2;
                }
                else
                {
                    encoded = encodedValues[dataBytes[position]];
                    position++;
                }

                // Position is even after a pair and odd only after the lone last character, so
                // pairs take 11 bits and the leftover takes 6.
                encodedData.Append(BarcodeAlgorithm.BaseConvert(2, encoded.ToString(), 10).PadLeft(((position % 2) == 0) ? (11) : (6), '0'));
            }
            
            return encodedData.ToString();
        }

        /// <summary>
        /// Maps a byte to 0–44: digits first, then letters from 10 ('A' is 65 - 55 = 10), then the
        /// nine symbols as 36–44. Any other byte gives 0, which callers exclude beforehand.
        /// </summary>
        private static int EncodeAlphanumericValue(byte index)
        {
            int ret = 0;
            if (index >= 48 && index < 58)
            {
                // 0-9
                ret = index - 48;
            }
            else if (index >= 65 && index < 91)
            {
                // A-Z
                ret = index - 55;
            }
            else
            {
                if (index == 32) // SP
                {
                    ret = 36;
                }

                if (index == 36) // $
                {
                    ret = 37;
                }

                if (index == 37) // %
                {
                    ret = 38;
                }

                if (index == 42) // *
                {
                    ret = 39;
                }

                if (index == 43) // +
                {
                    ret = 40;
                }

                if (index == 45) // -
                {
                    ret = 41;
                }

                if (index == 46) // .
                {
                    ret = 42;
                }

                if (index == 47) // /
                {
                    ret = 43;
                }

                if (index == 58)   // :
                {
                    ret = 44;
                }
            }

            return ret;
        }

        /// <summary>
        /// True as soon as one character encodes to exactly two Shift_JIS bytes with a Kanji lead
        /// byte.
        /// </summary>
        private bool HasKanjiCharacters(string data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                byte[] bytes = this.KanjiEncoding.GetBytes(data[i].ToString());
                if(bytes.Length == 2 && AreBytesKanjiEncodable(bytes))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Requires an even Shift_JIS byte count and a Kanji lead byte (0x81–0x9F or 0xE0–0xEB) at
        /// every even offset. Trail bytes are not examined.
        /// </summary>
        private bool AreAllKanji(string data)
        {
            byte[] bytes = this.KanjiEncoding.GetBytes(data);
            int byteLength = bytes.Length;
            if (byteLength % 2 != 0)
            {
                return false;
            }
            for (int i = 0; i < byteLength; i += 2)
            {
                int first = bytes[i] & 0xFF;
                if (first < 0x81 || first > 0x9F)
                {
                    if (first < 0xE0 || first > 0xEB)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Digits '0'–'9' only.
        /// </summary>
        internal static bool IsInNumericExclSubset(int input)
        {
            return ((input >=(int)'0' ) && (input <= (int)'9'));
        }

        /// <summary>
        /// True when any even-offset byte is a Kanji lead byte, not when all of them are. Fewer
        /// than two bytes gives false.
        /// </summary>
        internal static bool AreBytesKanjiEncodable(byte[] bytes)
        {
            if (bytes.Length < 2)
            {
                return false;
            }

            for (int i = 0; i < bytes.Length; i += 2)
            {
                int first = bytes[i] & 0xFF;
                if ((first >= 0x81 && first <= 0x9f) || (first >= 0xE0 && first <= 0xEB))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Accepts 0 through 255, so any byte value passes and the negative sentinels fail.
        /// </summary>
        internal static bool IsAscii(int input)
        {
            return input >= 0 && input <= 255;
        }

        /// <summary>
        /// A byte value that is neither alphanumeric-only nor a digit, for example lowercase
        /// letters or ','.
        /// </summary>
        internal static bool IsInByteExclSubset(int input)
        {
            return QRCodeEncoder.IsAscii(input) && (!QRCodeEncoder.IsInAlphanumericExclSubset(input)) && (!QRCodeEncoder.IsInNumericExclSubset(input));
        }

        /// <summary>
        /// Uppercase A–Z plus space, $, %, *, +, -, ., / and :. Digits and lowercase letters are
        /// excluded.
        /// </summary>
        internal static bool IsInAlphanumericExclSubset(int input)
        {
            return (input >= 65 && input <= 90) || input == 32 || input == 36 || input == 37 || input == 42 || input == 43 || input == 45 || input == 46 || input == 47 || input == 58;
        }

        /// <summary>
        /// True for every value from -1 through 999999.
        /// </summary>
        internal static bool IsEciInRange(int eci)
        {
            return eci == 3 || eci >= -1 && eci <= 999999;
        }

        /// <summary>
        /// Valid indicators are exactly two digits or a single ASCII letter of either case.
        /// </summary>
        internal static bool IsApplicationIndicatorValid(string ai)
        {
            return (ai.Length == 2 && char.IsDigit(ai, 0) && char.IsDigit(ai, 1)) || (ai.Length == 1 && ((ai[0] >= 'a' && ai[0] <= 'z') || (ai[0] >= 'A' && ai[0] <= 'Z')));
        }
        #endregion
        #endregion
    }
}
