/*
 * Renders GS1 DataBar symbols as grid columns and rows, with CodeType choosing among single-row,
 * stacked, stacked omnidirectional, limited and expanded layouts. ValidateData checks the data
 * first. DrawBarcode then calls the encoder method for the type, turns its width pattern into
 * dataPattern and passes it to DrawBarcodeMatrix, which adds the rows, the quiet zones and the
 * bars. Stacked layouts split the pattern into an upper and a lower row and build separator rows
 * from them; the separator helpers merge the widths at each end and trim them to the grid's column
 * count. Changing CodeType resets the quiet zones and the width-to-height ratio, then re-arranges
 * the barcode.
 */
using System;
using System.Windows;
using System.Linq;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Represents a GS1 DataBar enabled barcode.
    /// </summary>
    [Infragistics.Windows.Licensing.UltraLicense("XamGs1DataBarBarcode", Infragistics.Windows.Licensing.UltraLicenseAttribute.WpfProductType.WPF)]
    [System.ComponentModel.LicenseProvider(typeof(Infragistics.Windows.Licensing.UltraLicenseProvider))]
    public class XamGs1DataBarBarcode : XamGridBarcode
    {
        /// <summary>
        /// Identifies the ShowText dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowTextProperty =
            DependencyProperty.Register("ShowText", typeof(bool), typeof(XamGs1DataBarBarcode), new PropertyMetadata(true));

        /// <summary>
        /// Identifies the CodeType dependency property.
        /// </summary>
        public static readonly DependencyProperty CodeTypeProperty =
            DependencyProperty.Register("CodeType", typeof(GS1CodeType), typeof(XamGs1DataBarBarcode), new PropertyMetadata(GS1CodeType.Omnidirectional, OnCodeTypeChanged));

        /// <summary>
        /// Holds the width arrays returned by EncodeRssExtended for the Expanded type. DrawBarcode
        /// flattens it, and DrawExtendedStackedPattern reads entries 2i and 2i+1 from it, so an
        /// expanded encode must set it before either one uses it.
        /// </summary>
        private byte[][] dblPattern;

        /// <summary>
        /// Created once in the constructor and reused for every draw; its Segments and
        /// ExpandedStackedRows are read after an encode call.
        /// </summary>
        private Gs1DataBarEncoder Gs1DataBarEncoder { get; set; }

        /// <summary>
        /// Overrides only the XDimension default for this type, setting it to 0.6 and keeping the
        /// shared change handler; each instance sets its own width-to-height ratio through
        /// SetQueitZonesAndDimensionsValues.
        /// </summary>
        static XamGs1DataBarBarcode()
        {
            // These are some default values for GS1DataBarBarcode control
            XDimensionProperty.OverrideMetadata(typeof(XamGs1DataBarBarcode), new PropertyMetadata(0.6, OnXDimensionChanged));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XamGs1DataBarBarcode"/> class.
        /// </summary>
        public XamGs1DataBarBarcode()
        {
            this.Gs1DataBarEncoder = new Gs1DataBarEncoder();
            this.DefaultStyleKey = typeof(XamGs1DataBarBarcode);
            // Applies the values for the default Omnidirectional type, so a new control starts
            // with quiet zones of 1 and a width-to-height ratio of 33.
            this.SetQueitZonesAndDimensionsValues();

            Infragistics.Windows.Utilities.ValidateLicense(typeof(XamGs1DataBarBarcode), this);
        }

        #region ShowText

        /// <summary>
        /// Specifies if barcode will be displayed with human-readable text under it.
        /// </summary>
        public bool ShowText
        {
            get
            {
                return (bool)GetValue(ShowTextProperty);
            }
            set
            {
                SetValue(ShowTextProperty, value);
            }
        }

        #endregion ShowText

        #region CodeType

        /// <summary>
        /// Specifies the GS1 DataBar code type of the barcode.
        /// </summary>
        public GS1CodeType CodeType
        {
            get
            {
                return (GS1CodeType)GetValue(CodeTypeProperty);
            }
            set
            {
                SetValue(CodeTypeProperty, value);
            }
        }

        private static void OnCodeTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamGs1DataBarBarcode barcode = (XamGs1DataBarBarcode)d;
            barcode.OnCodeTypeChanged((GS1CodeType)e.OldValue, (GS1CodeType)e.NewValue);
        }

        private void OnCodeTypeChanged(GS1CodeType oldValue, GS1CodeType newValue)
        {
            // Quiet zones and the ratio are recomputed before re-arranging, because
            // DrawBarcodeMatrix sizes the bar row from WidthToHeightRatio; any ratio the caller
            // set is replaced here.
            this.SetQueitZonesAndDimensionsValues();
            this.ArrangeBarcode();
        }

        #endregion // CodeType

        /// <summary>
        /// Determines whether barcode data is valid with respect to current check symbology.
        /// </summary>
        /// <param name="data">String containing barcode data.</param>
        /// <returns>A boolean indicating whether Data is valid for current check symbology.</returns>
        protected override bool ValidateData(string data)
        {
            // Base validation runs first; the type checks below can only turn a pass into a
            // failure, never a base failure into success.
            bool isValid = base.ValidateData(data);

            if (isValid)
            {
                switch (this.CodeType)
                {
                    case GS1CodeType.Limited:
                    case GS1CodeType.Truncated:
                    case GS1CodeType.Stacked:
                    case GS1CodeType.StackedOmnidirectional:
                    case GS1CodeType.Omnidirectional:
                        // Non-expanded types accept digits only and need 11 to 13 of them; the
                        // digit result is kept in isValid, while a bad length returns false at
                        // once.
                        isValid = isValid && BarcodeAlgorithm.AreCharsValid(data, "0123456789");
                        if (data.Length != 11 && data.Length != 12 && data.Length != 13)
                        {
                            return false;
                        }

                        if (this.CodeType == GS1CodeType.Limited)
                        {
                            // Limited pads to 13 digits and needs a leading 0 or 1: the 11-digit
                            // "12345678901" pads to "0012345678901" and passes, while
                            // "2123456789012" starts with 2 and fails.
                            if (!data.PadLeft(13, '0')[0].Equals('0') && !data.PadLeft(13, '0')[0].Equals('1'))
                            {
                                return false;
                            }
                        }

                        break;

                    case GS1CodeType.Expanded:
                    default:
                        // Expanded and any unlisted type require all-ASCII data, up to 70
                        // characters when every character is a digit and up to 40 otherwise. So 41
                        // digits pass, but "A" followed by 40 digits fails. An empty string counts
                        // as all digits.
                        bool isDigit = data.ToCharArray().All(t => Char.IsDigit(t));

                        if (!Gs1DataBarAlgorithm.AreAllAscii(data))
                        {
                            return false;
                        }

                        if (isDigit && data.Length > 70)
                        {
                            return false;
                        }
                        else if (!isDigit && data.Length > 40)
                        {
                            return false;
                        }

                        break;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Draws barcode based on provided data.
        /// </summary>
        protected override void DrawBarcode()
        {
            string data = this.Data;
            string displayText;
            // Non-expanded types show the fixed "(01)" prefix, then the data left-padded to 13
            // digits, then a check digit that Gs1Helper computes on the unpadded Data;
            // "123456789012" shows as "(01)0123456789012" followed by that digit.
            if (this.CodeType != GS1CodeType.Expanded)
            {
                displayText = "(01)" + data.PadLeft(13, '0') + Gs1Helper.GenerateCheckDigit(this.Data);
            }
            else
            {
                displayText = data;
            }

            byte[] dataPattern;
            // Omnidirectional, StackedOmnidirectional, Truncated and Stacked share one encoding;
            // they differ only in how DrawBarcodeMatrix lays out the rows and draws the pattern.
            switch (this.CodeType)
            {
                case GS1CodeType.Omnidirectional:
                case GS1CodeType.StackedOmnidirectional:
                case GS1CodeType.Truncated:
                case GS1CodeType.Stacked: dataPattern = Gs1DataBarEncoder.EncodeRss14(data); break;
                case GS1CodeType.Limited: dataPattern = Gs1DataBarEncoder.EncodeRssLimited(data); break;
                case GS1CodeType.Expanded:

                    try
                    {
                        this.dblPattern = this.Gs1DataBarEncoder.EncodeRssExtended(data);
                        // A null result ends drawing without a message. An ArgumentException from
                        // the encoder is reported through ErrorMessage and the grid is cleared, so
                        // no partial symbol stays on screen.
                        if (this.dblPattern == null)
                        {
                            return;
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        ErrorMessage(ex.Message);
                        this.ClearBarcodeGrid();
                        return;
                    }

                    // Flattens the jagged result into one zero-filled buffer. Each full pair of
                    // segments copies 21 widths from one dblPattern entry, and a trailing odd
                    // segment copies 13. With Segments = 5, the loop copies entries 0 and 1 (42
                    // widths) and leaves i = 4, which equals Segments - 1, so the tail adds 13
                    // widths from entry 2, 55 in all. With Segments = 4, the loop ends at i = 4,
                    // which is not 3, so no tail is copied.
                    dataPattern = new byte[508];

                    if (this.Gs1DataBarEncoder.Segments > 0)
                    {
                        int patternIndex = 0;
                        int i;
                        for (i = 0; i < this.Gs1DataBarEncoder.Segments - 1; i += 2)
                        {
                            for (int j = 0; j < 21; j++)
                            {
                                dataPattern[patternIndex++] = this.dblPattern[i / 2][j];
                            }
                        }

                        if (i == this.Gs1DataBarEncoder.Segments - 1)
                        {
                            for (int j = 0; j < 13; j++)
                            {
                                dataPattern[patternIndex++] = this.dblPattern[i / 2][j];
                            }
                        }

                        // CompactData cuts the buffer at its first zero, so only the copied widths
                        // remain; a zero inside the copied widths would also end the pattern
                        // there.
                        dataPattern = CompactData(dataPattern);
                    }

                    break;

                default:
                    // An unknown CodeType marks the control invalid and draws nothing.
                    this.IsValid = false;
                    return;
            }

            // store column count before drawing barcode
            int initColumns = this.BarcodeGrid.ColumnsDefinition.Count;

            this.DrawBarcodeMatrix(dataPattern);

            // store column count after drawing barcode
            int colCount = this.BarcodeGrid.ColumnsDefinition.Count;

            // The text starts at the column count taken before drawing and spans every column
            // added during DrawBarcodeMatrix. It goes in the last row, which is the Auto-height
            // text row DrawBarcodeMatrix adds after the bar rows.
            this.TextBlock = this.AddText(displayText, initColumns, colCount - initColumns, this.BarcodeGrid.RowsDefinition.Count - 1, 1);
        }

        /// <summary>
        /// Generates sample data.
        /// </summary>
        /// <returns>A string representing the sample data.</returns>
        protected override string GetDesignTimeFakeData()
        {
            // Twelve digits pass the check for every non-expanded type, Limited included, because
            // padding to 13 gives a leading 0.
            return "123456789012";
        }

        private void DrawBarcodeMatrix(byte[] dataPattern)
        {
            // Adds the bar rows for the type first and the Auto text row after them, so the text
            // row is always last and stacked drawing can find the lower bar row as the
            // second-to-last row.
            switch (this.CodeType)
            {
                case GS1CodeType.Omnidirectional:
                case GS1CodeType.Truncated:
                case GS1CodeType.Limited:
                case GS1CodeType.Expanded: this.AddRow(this.WidthToHeightRatio, GridUnitType.Star); break;
                case GS1CodeType.Stacked:
                    {
                        // From the General Specification: "The 96 modules are split vertically to provide height of two
                        //          5-module rows, one 1-module row, and a 7-module row."
                        this.AddRow(5, GridUnitType.Star);
                        // Row 0 takes the upper half, row 1 the separator that
                        // FillSeparatorPattern writes, and row 2 the lower half.
                        this.AddRow(1, GridUnitType.Star);
                        this.AddRow(7, GridUnitType.Star);
                        break;
                    }

                case GS1CodeType.StackedOmnidirectional:
                    {
                        // Rows 0 and 4 hold the two halves; the three 1-unit rows between them
                        // take the three separator rows that start at row 1.
                        this.AddRow(33, GridUnitType.Star);
                        this.AddRow(1, GridUnitType.Star);
                        this.AddRow(1, GridUnitType.Star);
                        this.AddRow(1, GridUnitType.Star);
                        this.AddRow(33, GridUnitType.Star);
                        break;
                    }
            }

            // The text row is FontSize plus two X-dimensions tall, e.g. 12 + 2 × 0.6 = 13.2 with
            // the default XDimension.
            this.AddRow(this.FontSize + 2.0 * XDimension, GridUnitType.Auto);

            // The quiet zones bracket the symbol columns, so every drawer reads its starting
            // column as the count after the left zone is added.
            this.AddHorizontalQuietZone(this.LeftQuietZoneWidth);
            switch (this.CodeType)
            {
                case GS1CodeType.Omnidirectional:
                case GS1CodeType.Truncated:
                case GS1CodeType.Limited:
                case GS1CodeType.Expanded:
                    {
                        this.DrawPattern(dataPattern); break;
                    }

                case GS1CodeType.Stacked:
                    {
                        this.DrawStackedPattern(dataPattern);
                        break;
                    }

                case GS1CodeType.StackedOmnidirectional:
                    {
                        this.DrawStackedOmnidirectionalPattern(dataPattern);
                        break;
                    }
            }

            this.AddHorizontalQuietZone(this.RightQuietZoneWidth);
        }

        private void DrawExtendedStackedPattern(byte[] dataPattern)
        {
            // Lays out an expanded pattern over several rows. Each row joins the compacted widths
            // of two consecutive dblPattern entries, so dblPattern needs at least 2 ×
            // ExpandedStackedRows entries.
            int initCol = this.BarcodeGrid.ColumnsDefinition.Count;

            byte[][] compactedRows = new byte[this.Gs1DataBarEncoder.ExpandedStackedRows][];
            for (int i = 0; i < this.Gs1DataBarEncoder.ExpandedStackedRows; i++)
            {
                byte[] arrayFirstChar = CompactData(dblPattern[2 * i]);
                byte[] arraySecondChar = CompactData(dblPattern[2 * i + 1]);

                int newSize = arrayFirstChar.Length + arraySecondChar.Length;
                compactedRows[i] = new byte[newSize];

                for (int j = 0; j < arrayFirstChar.Length; j++)
                {
                    compactedRows[i][j] = arrayFirstChar[j];
                }

                for (int j = 0; j < arraySecondChar.Length; j++)
                {
                    compactedRows[i][arrayFirstChar.Length + j] = arraySecondChar[j];
                }
            }

            // Two leading columns are added. Then each unit of the first row's widths adds one
            // column, alternating light and dark and starting with light, and FillCell is called
            // in row 0 for the dark elements.
            this.AddColumns(1);
            this.AddColumns(1);
            this.FillCell(this.BarcodeGrid.ColumnsDefinition.Count, 1, 0, 1, true);

            bool isColor = false;
            foreach (byte symbol in compactedRows[0])
            {
                for (int i = 0; i < symbol; i++)
                {
                    if (isColor)
                    {
                        this.AddColumns(1);
                        this.FillCell(this.BarcodeGrid.ColumnsDefinition.Count, 1, 0, 1, true);
                    }
                    else
                    {
                        this.AddColumns(1);
                    }
                }

                isColor = !isColor;
            }

            // endCol marks where the first row's data ends and is the default starting column for
            // each later row's closing finder pattern.
            int endCol = this.BarcodeGrid.ColumnsDefinition.Count;

            // Two more alternating modules follow the last element and continue the light/dark
            // parity.
            for (int i = 0; i < 2; i++)
            {
                if (isColor)
                {
                    this.AddColumns(1);
                    this.FillCell(this.BarcodeGrid.ColumnsDefinition.Count, 1, 0, 1, true);
                }
                else
                {
                    this.AddColumns(1);
                }

                isColor = !isColor;
            }

            for (int i = 1; i < this.Gs1DataBarEncoder.ExpandedStackedRows; i++)
            {
                // Each later row uses four grid rows: FillSeparatorPattern is called for curRow
                // and the bars go three rows lower. i = 1 gives rows 1 and 4, i = 2 gives rows 5
                // and 8, and i = 3 gives rows 9 and 12.
                int curRow = i + ((i - 1) * 3);
                int startCol;
                bool isReverse;

                // A Segments % 4 of 0, 1 or 2 draws the row forward, one column in from initCol; 3
                // starts at initCol and passes isReverse true to FillBars.
                if (this.Gs1DataBarEncoder.Segments % 4 <= 2)
                {
                    startCol = initCol + 1;
                    isReverse = false;
                }
                else
                {
                    startCol = initCol;
                    isReverse = true;
                }

                this.FillSeparatorPattern(dataPattern, compactedRows[i - 1], compactedRows[i], initCol, startCol, curRow);

                curRow = curRow + 3;

                this.FillBars(Gs1DataBarAlgorithm.FinderPattern, isReverse, curRow, 1, startCol);

                this.FillBars(compactedRows[i], isReverse, curRow, 1, startCol + 2);

                // Finder pattern start cell for even rows (from right to left)
                endCol = i == this.Gs1DataBarEncoder.ExpandedStackedRows - 1 ? GetColumnsNumber(compactedRows[i]) + 2 + this.LeftQuietZoneWidth : endCol;
                // For the last row, the finder starts at its module total plus 2 plus
                // LeftQuietZoneWidth. An odd start column forces isReverse to false; otherwise the
                // row keeps its direction. A last row summing to 30 with a quiet zone of 1 starts
                // at 33, so it is not reversed.
                isReverse = endCol % 2 != 0 ? false : isReverse;

                this.FillBars(Gs1DataBarAlgorithm.FinderPattern, isReverse, curRow, 1, endCol);
            }
        }

        /// <summary>
        /// Gets the number of elements in specified byte array column numbers.
        /// </summary>
        private static int GetColumnsNumber(byte[] patternArray)
        {
            // Sums the widths to give the module count: {1, 3, 2} yields 6.
            return patternArray.Sum((byte weight) => weight);
        }

        private void DrawStackedOmnidirectionalPattern(byte[] dataPattern)
        {
            // Stacked omnidirectional shares the stacked drawing; the different row heights and
            // the three separator rows come from DrawBarcodeMatrix and FillSeparatorPattern
            // switching on CodeType.
            this.DrawStackedPattern(dataPattern);
        }

        private void DrawStackedPattern(byte[] dataPattern)
        {
            // indexCol is the first symbol column after the left quiet zone; the lower row and the
            // separators are anchored to it.
            int indexCol = this.BarcodeGrid.ColumnsDefinition.Count;

            // The pattern is split into equal halves for the upper and lower rows. Integer
            // division leaves an odd final width out of both: 33 widths give halves of 16.
            int sPatLen = dataPattern.Length / 2;
            byte[] sLeftSubset = new byte[sPatLen];
            byte[] sRightSubset = new byte[sPatLen];

            for (int i = 0; i < sPatLen; i++)
            {
                sLeftSubset[i] = dataPattern[i];
                sRightSubset[i] = dataPattern[sPatLen + i];
            }

            int endCol = this.BarcodeGrid.ColumnsDefinition.Count;
            // Two columns are added for the leading finder. Then each unit of the left half's
            // widths adds one column, light first, and the dark ones are filled in row 0.
            this.AddColumns(2);
            this.FillBars(Gs1DataBarAlgorithm.FinderPattern, false, 0, 1, endCol);

            bool isColor = false;
            foreach (byte symbol in sLeftSubset)
            {
                for (int i = 0; i < symbol; i++)
                {
                    endCol = this.BarcodeGrid.ColumnsDefinition.Count;
                    if (isColor)
                    {
                        this.AddColumns(1);
                        this.FillCell(endCol, 1, 0, 1, true);
                    }
                    else
                    {
                        this.AddColumns(1);
                    }
                }

                isColor = !isColor;
            }

            // centerPosition is where the upper row's data ends; the lower row draws its forward
            // finder pattern from this column.
            int centerPosition = this.BarcodeGrid.ColumnsDefinition.Count;

            endCol = this.BarcodeGrid.ColumnsDefinition.Count;
            this.AddColumns(2);
            this.FillBars(Gs1DataBarAlgorithm.FinderPattern, true, 0, 1, endCol);

            // Separators start at row 1 from the first symbol column. The lower row then uses the
            // second-to-last grid row: row 2 for Stacked and row 4 for StackedOmnidirectional,
            // given the rows DrawBarcodeMatrix added.
            this.FillSeparatorPattern(dataPattern, sLeftSubset, sRightSubset, indexCol, indexCol, 1);
            int curRow = this.BarcodeGrid.RowsDefinition.Count - 2;

            this.FillBars(Gs1DataBarAlgorithm.FinderPattern, true, curRow, 1, indexCol);
            // The lower half follows a reversed finder, and the half itself is reversed when it
            // has an odd count of widths.
            this.FillBars(sRightSubset, sPatLen % 2 == 0 ? false : true, curRow, 1, indexCol + 2);

            this.FillBars(Gs1DataBarAlgorithm.FinderPattern, false, curRow, 1, centerPosition);
        }

        /// <summary>
        /// Draws the specified data into barcode matrix object.
        /// </summary>
        private void DrawPattern(byte[] dataPattern)
        {
            // Each part records the column count, adds columns for its widths and then fills them,
            // so finder, data and finder sit side by side in row 0. The closing finder is reversed
            // when the data pattern has an odd number of elements, e.g. 21 widths.
            int pos = this.BarcodeGrid.ColumnsDefinition.Count;
            this.AddBarsColumns(Gs1DataBarAlgorithm.FinderPattern);
            this.FillBars(Gs1DataBarAlgorithm.FinderPattern, false, 0, 1, pos);

            pos = this.BarcodeGrid.ColumnsDefinition.Count;
            this.AddBarsColumns(dataPattern);
            this.FillBars(dataPattern, false, 0, 1, pos);

            pos = this.BarcodeGrid.ColumnsDefinition.Count;
            this.AddBarsColumns(Gs1DataBarAlgorithm.FinderPattern);
            this.FillBars(Gs1DataBarAlgorithm.FinderPattern, dataPattern.Length % 2 != 0 ? true : false, 0, 1, pos);
        }

        /// <summary>
        /// Compacts specified data pattern and reset it for extended barcode type.
        /// </summary>
        private static byte[] CompactData(byte[] dataPattern)
        {
            // Returns the widths before the first zero: {3, 1, 0, 2} becomes {3, 1}, a pattern
            // with no zero is copied whole, and null gives an empty array.
            if (dataPattern == null)
            {
                return new byte[0];
            }

            int dataLength = 0;
            while (dataLength < dataPattern.Length && dataPattern[dataLength] != 0)
            {
                dataLength++;
            }

            byte[] compactedPattern= new byte[dataLength];

            for (int ix = 0; ix < dataLength; ix++)
            {
                compactedPattern[ix] = dataPattern[ix];
            }

            return compactedPattern;
        }

        /// <summary>
        /// Fills separator pattern into barcode matrix.
        /// </summary>
        private void FillSeparatorPattern(byte[] dataPattern, byte[] upRowPattern, byte[] lowerRowPattern, int startColFirstPattern, int startColSecondPattern, int startRow)
        {
            // Only the two stacked types get separators; for every other CodeType this does
            // nothing. Stacked writes one row at row 1 from the whole data pattern and ignores the
            // row arguments.
            switch (this.CodeType)
            {
                case GS1CodeType.Stacked:
                    {
                        this.FillBars(this.GetStackedSeparatorPattern(dataPattern), false, 1, 1, startColFirstPattern);
                        break;
                    }

                case GS1CodeType.StackedOmnidirectional:
                    {
                        // The middle separator row is a 5-module element followed by single-module
                        // elements, with one array slot per grid column minus 9. With 40 columns
                        // that is a 5 and thirty 1s, 35 modules before trimming. With fewer than
                        // 10 columns, the allocation or the first write fails.
                        byte[] fixedFinderPattern = new byte[this.BarcodeGrid.ColumnsDefinition.Count - 9];
                        fixedFinderPattern[0] = 5;
                        for (int i = 1; i < this.BarcodeGrid.ColumnsDefinition.Count - 9; i++)
                        {
                            fixedFinderPattern[i] = 1;
                        }

                        // The upper and middle rows start at startColFirstPattern, and the lower
                        // row at startColSecondPattern.
                        this.FillBars(this.GetStackedOmnidirectionalSeparatorPattern(upRowPattern, true), false, startRow, 1, startColFirstPattern);
                        this.FillBars(this.FixGuardBarsOfSeparatorPattern(fixedFinderPattern), false,  startRow + 1, 1, startColFirstPattern);
                        this.FillBars(this.GetStackedOmnidirectionalSeparatorPattern(lowerRowPattern, false), false, startRow + 2, 1, startColSecondPattern);
                        break;
                    }
            }
        }

        /// <summary>
        /// Gets full separator pattern for given form of GS1DataBarOmnidirectional.
        /// </summary>
        private byte[] GetStackedOmnidirectionalSeparatorPattern(byte[] pattern, bool isFirstBarWhite)
        {
            // Builds a separator from one row's widths in a 50-slot buffer. Leading widths are
            // summed, starting from 2, until the total passes 4. They become one element, or a 4
            // plus the remainder when the count's parity and isFirstBarWhite call for an extra
            // element. For a row opening {2, 1}, the total reaches 5 after two widths: with
            // isFirstBarWhite true the head is {5}, and with false it is {4, 1}.
            byte[] separatorPattern = new byte[50];

            int i;
            int insertPos;

            i = 0;
            int finderPatternLength = 2;
            while (finderPatternLength <= 4)
            {
                finderPatternLength += pattern[i];
                i++;
            }

            if (isFirstBarWhite && i % 2 == 1 || !isFirstBarWhite && i % 2 == 0)
            {
                separatorPattern[0] = 4;
                separatorPattern[1] = (byte)(finderPatternLength - 4);
                insertPos = 2;
            }
            else
            {
                separatorPattern[0] = (byte)finderPatternLength;
                insertPos = 1;
            }

            // Widths are copied one for one until the row or the 50 slots run out; at index 8 of
            // an upper row, or index 10 of a lower row, the next widths are rewritten instead.
            while (i < pattern.Length && insertPos < separatorPattern.Length)
            {
                separatorPattern[insertPos] = pattern[i];
                // If the output slot is odd, each of the next two widths is expanded into that
                // many single-module elements. After an even expansion, the following width is
                // added to the last slot; after an odd one, it goes in the next slot. If the slot
                // is even, a next width above 1 is expanded the same way, and a width of 1 gets
                // fixed widths written instead.
                if (i == (isFirstBarWhite ? 8 : 10))
                {
                    if (insertPos % 2 == 1)
                    {
                        int insertTemp = 0;
                        while (insertTemp < pattern[i])
                        {
                            separatorPattern[insertPos + insertTemp] = 1;
                            insertTemp++;
                        }

                        insertPos = insertPos + insertTemp - 1;
                        if (insertTemp % 2 == 0)
                        {
                            i++;
                            separatorPattern[insertPos] += pattern[i];
                        }
                        else
                        {
                            i++;
                            insertPos++;
                            separatorPattern[insertPos] = pattern[i]; 
                        }

                        i++;
                        insertPos++;

                        insertTemp = 0;
                        while (insertTemp < pattern[i])
                        {
                            separatorPattern[insertPos + insertTemp] = 1;
                            insertTemp++;
                        }

                        insertPos = insertPos + insertTemp - 1;
                        if (insertTemp % 2 == 0)
                        {
                            i++;
                            separatorPattern[insertPos] += pattern[i];
                        }
                        else
                        {
                            i++;
                            insertPos++;
                            separatorPattern[insertPos] = pattern[i]; 
                        }
                    }
                    else
                    {
                        i++;
                        if (pattern[i] > 1)
                        {
                            insertPos++;

                            int insertTemp = 0;
                            while (insertTemp < pattern[i])
                            {
                                separatorPattern[insertPos + insertTemp] = 1;
                                insertTemp++;
                            }

                            insertPos = insertPos + insertTemp - 1;
                            if (insertTemp % 2 == 0)
                            {
                                i++;
                                separatorPattern[insertPos] += pattern[i];
                            }
                            else
                            {
                                i++;
                                insertPos++;
                                separatorPattern[insertPos] = pattern[i];
                            }
                        }
                        else
                        {
                            i++;
                            separatorPattern[insertPos] = 10;
                            separatorPattern[insertPos + 1] = 1;
                            separatorPattern[insertPos + 2] = 2;
                            insertPos = insertPos + 2;                        
                        }
                    }
                }

                i++;
                insertPos++;
            }

            // The tail mirrors the head. Widths are summed backwards from the last written slot,
            // starting from 2, until the total passes 4; they are then rewritten as that total, or
            // as the remainder followed by 4, by slot parity. FixGuardBarsOfSeparatorPattern trims
            // the result.
            int separatorPatternLen = 2;
            insertPos--;
            while (separatorPatternLen <= 4)
            {
                separatorPatternLen += separatorPattern[insertPos];
                insertPos--;
            }

            if (insertPos % 2 == 0)
            {
                insertPos = insertPos + 2;
                separatorPattern[insertPos - 1] = (byte)(separatorPatternLen - 4);
                separatorPattern[insertPos] = 4;
            }
            else
            {
                insertPos++;
                separatorPattern[insertPos] = (byte)separatorPatternLen;
            }

            return this.FixGuardBarsOfSeparatorPattern(separatorPattern);
        }

        /// <summary>
        /// Gets full separator pattern for the stacked code type.
        /// </summary>
        private byte[] GetStackedSeparatorPattern(byte[] pattern)
        {
            // Builds the full-width separator from the whole pattern, then trims it to fit the
            // grid.
            byte[] separatorPattern = GetFullSeparatorPattern(pattern);
            return FixGuardBarsOfSeparatorPattern(separatorPattern);
        }

        private byte[] FixGuardBarsOfSeparatorPattern(byte[] originalSeparatorPattern)
        {
            // Keeps the leading widths up to, but not including, the first zero or the first width
            // that pushes the running total past the column count minus 2. With 20 columns, {5, 4,
            // 6, 7} sums to 5, 9, 15, then 22 > 18, so {5, 4, 6} is returned; a zero at index 2
            // would give {5, 4}.
            int sumWidth = 0;
            int indexJ;

            for (indexJ = 0; originalSeparatorPattern.Length != indexJ; indexJ++)
            {
                sumWidth += originalSeparatorPattern[indexJ];
                if (sumWidth > this.BarcodeGrid.ColumnsDefinition.Count - 2 || originalSeparatorPattern[indexJ] == 0)
                {
                    break;
                }
            }

            byte[] separatorPattern = new byte[indexJ];
            for (indexJ = 0; indexJ < separatorPattern.Length; indexJ++)
            {
                separatorPattern[indexJ] = originalSeparatorPattern[indexJ];
            }

            return separatorPattern;
        }

        /// <summary>
        /// Gets full separator pattern for given finded pattern.
        /// </summary>
        private static byte[] GetFullSeparatorPattern(byte[] pattern)
        {
            // Builds the separator between the two stacked halves in a 50-slot buffer that opens
            // with two 1s. The first half is read from index 0 and the second from index 21, so
            // the pattern needs more than 21 widths.
            byte[] separatorPattern = new byte[50];

            separatorPattern[0] = separatorPattern[1] = 1;

            int firstCharIndex = 0;
            int secondCharIndex = 21;
            int indexSep = 2;
            int firstCharWidth = 0;
            int secondCharWidth = 0;
            byte sepWidth = 0;
            int i = 0;

            // Steps through 46 modules and tracks the current element of each half by its
            // remaining width. Where the two element indices differ in parity, any pending run is
            // flushed and a single 1-module element is written. Where they match, modules build up
            // in sepWidth. A new run either starts at 1 or steps back one slot and starts at 2, so
            // the run stays on the right parity relative to the first half.
            while (i < 46)
            {
                if (firstCharWidth == 0)
                {
                    firstCharWidth = pattern[firstCharIndex];
                    firstCharIndex++;
                }

                if (secondCharWidth == 0)
                {
                    secondCharWidth = pattern[secondCharIndex];
                    secondCharIndex++;
                }

                if (((firstCharIndex - secondCharIndex) & 1) == 1)
                {
                    if (sepWidth > 0)
                    {
                        separatorPattern[indexSep] = sepWidth;
                        indexSep++;
                        sepWidth = 0;
                    }

                    separatorPattern[indexSep] = 1;
                    indexSep++;
                }
                else
                {
                    if (sepWidth == 0)
                    {
                        if (((firstCharIndex - indexSep) & 1) == 0)
                        {
                            sepWidth = 1;
                        }
                        else
                        {
                            indexSep--;
                            sepWidth = 2;
                        }
                    }
                    else
                    {
                        if (((firstCharIndex - indexSep) & 1) == 1)
                        {
                            separatorPattern[indexSep] = sepWidth;
                            indexSep++;
                            sepWidth = 1;
                        }
                        else
                        {
                            sepWidth++;
                        }
                    }   
                }

                i++;
                firstCharWidth--;
                secondCharWidth--;
            }

            // Closes with two 1s after the last slot written.
            separatorPattern[indexSep] = separatorPattern[indexSep + 1] = 1;

            // The head is then rewritten. Widths are summed from slot 0 until the total passes 4:
            // an even count becomes {4, total − 4}, an odd count becomes {total}, and the rest
            // shifts down behind it. {1, 1, 2, 1} reaches 5 after four widths and gives {4, 1};
            // {1, 1, 1, 1, 1} gives {5}.
            int patternLen = 0;
            i = 0;
            while (patternLen <= 4)
            {
                patternLen += separatorPattern[i];
                i++;
            }

            if (i % 2 == 0)
            {
                separatorPattern[0] = 4;
                separatorPattern[1] = (byte)(patternLen - 4);
                int insertPosition = 2;

                while (i < indexSep + 2)
                {
                    separatorPattern[insertPosition] = separatorPattern[i];
                    i++;
                    insertPosition++;
                }

                // The tail is rewritten the same way as the head, working back from the last
                // shifted slot.
                insertPosition--;

                patternLen = 0;
                while (patternLen <= 4)
                {
                    patternLen += separatorPattern[insertPosition];
                    insertPosition--;
                }

                if (insertPosition % 2 == 0)
                {
                    insertPosition = insertPosition + 2;
                    separatorPattern[insertPosition - 1] = (byte)(patternLen - 4);
                    separatorPattern[insertPosition] = 4;
                }
                else
                {
                    insertPosition++;
                    separatorPattern[insertPosition] = (byte)patternLen;
                }
            }
            else
            {
                // An odd count folds the head into one element and starts the shift at slot 1; the
                // tail handling matches the even branch.
                separatorPattern[0] = (byte)patternLen;
                int insertPosition = 1;

                while (i < indexSep + 2)
                {
                    separatorPattern[insertPosition] = separatorPattern[i];
                    i++;
                    insertPosition++;
                }

                insertPosition--;

                patternLen = 0;
                while (patternLen <= 4)
                {
                    patternLen += separatorPattern[insertPosition];
                    insertPosition--;
                }

                if (insertPosition % 2 == 0)
                {
                    insertPosition = insertPosition + 2;
                    separatorPattern[insertPosition - 1] = (byte)(patternLen - 4);
                    separatorPattern[insertPosition] = 4;
                }
                else
                {
                    insertPosition++;
                    separatorPattern[insertPosition] = (byte)patternLen;
                }
            }

            return separatorPattern;
        }

        /// <summary>
        /// Resets both quiet zones to 1 and picks the bar-row ratio for the current CodeType, e.g.
        /// 33 for Omnidirectional and 69 for StackedOmnidirectional; unlisted types get 13. It
        /// overwrites any value the caller set, and runs from the constructor and on every CodeType
        /// change.
        /// </summary>
        private void SetQueitZonesAndDimensionsValues()
        {
            this.LeftQuietZoneWidth  = 1;
            this.RightQuietZoneWidth = 1;

            switch (this.CodeType)
            {
                case GS1CodeType.Expanded: this.WidthToHeightRatio = 34; break;
                case GS1CodeType.Limited: this.WidthToHeightRatio = 10; break;
                case GS1CodeType.Omnidirectional: this.WidthToHeightRatio = 33; break;
                case GS1CodeType.Stacked: this.WidthToHeightRatio = 13; break;
                case GS1CodeType.StackedOmnidirectional: this.WidthToHeightRatio = 69; break;
                default: this.WidthToHeightRatio = 13.0; break;
            }
        }
    }
}
