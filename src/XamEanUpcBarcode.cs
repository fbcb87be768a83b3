/*
 * Renders EAN-13, EAN-8, UPC-A and UPC-E barcodes as columns and rows of a grid built by the
 * XamGridBarcode base class. CodeType steers each stage: ValidateData checks the input length for
 * the chosen type, and BeginDrawBarcode sets the quiet zone widths. DrawBarcode then adds the grid
 * rows, appends a check digit and hands the full code to one of four AddBars methods. Each AddBars
 * method walks the code left to right, appending guard and digit bar patterns as new grid columns
 * and placing each digit's text under the columns it just added. Changing CodeType to or from
 * EAN-8 also resets WidthToHeightRatio and re-arranges the barcode.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using Infragistics.Windows;
using Infragistics.Windows.Licensing;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// A control that displays EAN/UPC barcode.
    /// </summary>
    [UltraLicense("XamEanUpcBarcode", UltraLicenseAttribute.WpfProductType.XamEanUpcBarcode)]
    [LicenseProvider(typeof(UltraLicenseProvider))]
    public class XamEanUpcBarcode : XamGridBarcode
    {
        /// <summary>
        /// Identifies the <see cref="ShowText"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowTextProperty;

        /// <summary>
        /// Identifies the <see cref="CodeType"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CodeTypeProperty;

        /// <summary>
        /// Supplies the guard patterns, the parity tables and the UPC-E to UPC-A conversion used
        /// while drawing; one instance is created per control in the constructor.
        /// </summary>
        private EanUpcAlgorithm EanUpcAlgorithm
        { get; set; }

        /// <summary>
        /// ShowText defaults to true and CodeType to UpcA, while the base XDimension and
        /// WidthToHeightRatio defaults are replaced with 0.33 and 79 for this type; 79 is also the
        /// value OnCodeTypeChanged restores when leaving EAN-8.
        /// </summary>
        static XamEanUpcBarcode()
        {
            ShowTextProperty = DependencyProperty.Register("ShowText", typeof(bool), typeof(XamEanUpcBarcode), new PropertyMetadata(true));

            CodeTypeProperty = DependencyProperty.Register("CodeType", typeof(EanUpcCodeType), typeof(XamEanUpcBarcode), new PropertyMetadata(EanUpcCodeType.UpcA, OnCodeTypeChanged));

            XDimensionProperty.OverrideMetadata(typeof(XamEanUpcBarcode), new PropertyMetadata(0.33, OnXDimensionChanged));
            WidthToHeightRatioProperty.OverrideMetadata(typeof(XamEanUpcBarcode), new PropertyMetadata(79.0, OnWidthToHeightRatioChanged));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XamEanUpcBarcode"/> class.
        /// </summary>
        public XamEanUpcBarcode()
        {
            this.EanUpcAlgorithm = new EanUpcAlgorithm();
            // Makes the control look up the style keyed by its own type rather than the base
            // class's style.
            this.DefaultStyleKey = typeof(XamEanUpcBarcode);

            Utilities.ValidateLicense(typeof(XamEanUpcBarcode), this);
        }

        /// <summary>
        /// Only checks the length and characters for the current CodeType; a pass is then confirmed
        /// by the base check, so both must accept the data.
        /// </summary>
        protected override bool ValidateData(string data)
        {
            // Null or empty input skips the type rules and is judged by the base class alone.
            if (string.IsNullOrEmpty(data))
                return base.ValidateData(data);

            bool valid = false;
            switch (CodeType)
            {
                // Lengths exclude the check digit that DrawBarcode appends, so 12 here gives 13
                // drawn digits for EAN-13, 7 gives 8 for EAN-8 and 11 gives 12 for UPC-A.
                case EanUpcCodeType.Ean13:
                    valid = BarcodeAlgorithm.ValidateNumericCodeLength(data, 12);
                    break;
                case EanUpcCodeType.Ean8:
                    valid = BarcodeAlgorithm.ValidateNumericCodeLength(data, 7);
                    break;
                case EanUpcCodeType.UpcA:
                    valid = BarcodeAlgorithm.ValidateNumericCodeLength(data, 11);
                    break;
                // UPC-E accepts 11 or 7 digits that start with 0, already carrying the number
                // system digit, or 10 or 6 digits, to which DrawBarcode prepends the 0; any other
                // length leaves valid false.
                case EanUpcCodeType.UpcE:
                default:
                    if (data.Length == 11 || data.Length == 7)
                    {
                        if (data.StartsWith("0", StringComparison.CurrentCulture))
                            valid = BarcodeAlgorithm.AreCharsValid(data, "0123456789") ||
                                    BarcodeAlgorithm.AreCharsValid(data, "0123456789");
                    }
                    if (data.Length == 10 || data.Length == 6)
                        valid = BarcodeAlgorithm.AreCharsValid(data, "0123456789") ||
                                BarcodeAlgorithm.AreCharsValid(data, "0123456789");
                    break;
            }

            // A failed type check returns false without calling the base check.
            return valid ? base.ValidateData(data) : false;
        }

        protected override void BeginDrawBarcode()
        {
            base.BeginDrawBarcode();

            SetQuietZonesValues();
        }

        protected override void DrawBarcode()
        {
            // Rows are added before the IsValid check, so the grid keeps its layout even when no
            // bars are drawn: a star-sized bar row and two auto rows that split a text height of
            // the font size plus two X-dimensions converted to pixels.
            AddRow(WidthToHeightRatio, GridUnitType.Star);
            double textHeight = FontSize + 2 * MeasureHelper.GetYPixels(XDimension);
            AddRow(textHeight / 2, GridUnitType.Auto);
            AddRow(textHeight / 2, GridUnitType.Auto);

            if (!IsValid)
                return;

            string code = Data;
            // Trace for "0123456": it has seven characters, so a UPC-A form is derived only to
            // compute the check digit, which makes the code eight characters and skips the GTIN-12
            // conversion. For an 11-digit input, the check digit is computed from the code itself
            // and the 12-digit result is converted to an 8-character UPC-E code.
            if (CodeType == EanUpcCodeType.UpcE)
            {
                if (code.Length == 10 || code.Length == 6)
                    code = '0' + code;

                var upcA = code;

                if (code.Length == 7)
                    upcA = EanUpcAlgorithm.ConvertUpcEToUpcA(code);

                code += Gs1Helper.GenerateCheckDigit(upcA);

                if (code.Length == 12)
                    code = EanUpcEncoder.EncodeGtin12ToUpcECode(code);

                // Any other length means the data could not be expressed as UPC-E; IsValid is
                // cleared before the exception carries ErrorMessageText.
                if (code.Length != 8)
                {
                    IsValid = false;
                    throw new ArgumentException(ErrorMessageText);
                }
            }
            else
                code += Gs1Helper.GenerateCheckDigit(Data);

            // Every type starts with the left quiet zone, whose width SetQuietZonesValues set
            // during BeginDrawBarcode.
            AddHorizontalQuietZone(LeftQuietZoneWidth);

            switch (CodeType)
            {
                case EanUpcCodeType.Ean13:
                    AddBarsEan13(code);
                    break;

                case EanUpcCodeType.Ean8:
                    AddBarsEan8(code);
                    break;

                case EanUpcCodeType.UpcA:
                    AddBarsUpcA(code);
                    break;

                case EanUpcCodeType.UpcE:
                default:
                    AddBarsUpcE(code);
                    break;
            }
        }

        /// <summary>
        /// Designer placeholder data has the length ValidateData accepts for each type, with no
        /// check digit; the UPC-E sample starts with 0 to meet the 7-character rule.
        /// </summary>
        protected override string GetDesignTimeFakeData()
        {
            switch (CodeType)
            {
                case EanUpcCodeType.Ean13:
                    return "123456789012";
                case EanUpcCodeType.Ean8:
                    return "1234567";
                case EanUpcCodeType.UpcE:
                    return "0123456";
                case EanUpcCodeType.UpcA:
                default:
                    return "12345678901";
            }
        }

        /// <summary>
        /// Gets or sets whether barcode should display its data text.
        /// </summary>
        public bool ShowText
        {
            get
            { return (bool)GetValue(ShowTextProperty); }
            set
            { SetValue(ShowTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the EAN/UPC code type.
        /// </summary>
        public EanUpcCodeType CodeType
        {
            get
            { return (EanUpcCodeType)GetValue(CodeTypeProperty); }
            set
            { SetValue(CodeTypeProperty, value); }
        }

        private static void OnCodeTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamEanUpcBarcode)d).OnCodeTypeChanged((EanUpcCodeType)e.OldValue, (EanUpcCodeType)e.NewValue);
        }

        /// <summary>
        /// EAN-8 gets a ratio of 65, and moving from EAN-8 to any other type restores 79. Switches
        /// between two non-EAN-8 types, for example UpcA to Ean13, leave the ratio as it was.
        /// ArrangeBarcode runs afterwards so the new type is laid out.
        /// </summary>
        private void OnCodeTypeChanged(EanUpcCodeType oldValue, EanUpcCodeType newValue)
        {
            if (newValue == EanUpcCodeType.Ean8 && newValue != oldValue)
                WidthToHeightRatio = 65;
            else if (newValue != EanUpcCodeType.Ean8 && oldValue == EanUpcCodeType.Ean8)
                WidthToHeightRatio = 79;

            ArrangeBarcode();
        }

        /// <summary>
        /// These widths go to AddHorizontalQuietZone. For UPC-A the right width is the text span of
        /// the check digit in the right quiet zone, and for UPC-E the left width is the text span
        /// of the number system digit.
        /// </summary>
        private void SetQuietZonesValues()
        {
            switch (CodeType)
            {
                case EanUpcCodeType.Ean13:
                    LeftQuietZoneWidth = 11;
                    RightQuietZoneWidth = 7;
                    break;

                case EanUpcCodeType.Ean8:
                    LeftQuietZoneWidth = 7;
                    RightQuietZoneWidth = 7;
                    break;

                case EanUpcCodeType.UpcA:
                    LeftQuietZoneWidth = 9;
                    RightQuietZoneWidth = 9;
                    break;

                case EanUpcCodeType.UpcE:
                default:
                    LeftQuietZoneWidth = 9;
                    RightQuietZoneWidth = 7;
                    break;
            }
        }

        #region Bars Add Methods

        /// <summary>
        /// Expects 12 characters. Digit 0 is printed in the left quiet zone and drawn as the first
        /// left-half bars, digits 1 to 5 and 6 to 10 get text beneath, and check digit 11 is drawn
        /// last and printed in the right quiet zone. The guard patterns and the two outer digits
        /// pass 2 to FillBars where inner digits pass 1. The boolean is false for left-half digits
        /// and the middle pattern, and true for right-half digits and the finders.
        /// </summary>
        private void AddBarsUpcA(string code)
        {
            char[] characters = code.ToCharArray();

            // The column count before any bars equals the left quiet zone's columns, so the first
            // digit's text spans exactly that area.
            int index = BarcodeGrid.ColumnsDefinition.Count;
            TextBlock = AddText(characters[0].ToString(), 0, index, 1, 2);

            AddBarsColumns(EanUpcAlgorithm.FinderPattern);
            FillBars(EanUpcAlgorithm.FinderPattern, true, 0, 2, index);

            index = BarcodeGrid.ColumnsDefinition.Count;
            int endIndex;
            byte[] currentBars = EanUpcEncoder.GetUpcBars(characters[0]);
            AddBarsColumns(currentBars);
            FillBars(currentBars, false, 0, 2, index);

            // Each digit records the column count before and after adding its bars, so the range
            // from index to endIndex covers exactly its own columns and the text sits under them.
            for (int i = 1; i < 6; i++)
            {
                index = BarcodeGrid.ColumnsDefinition.Count;
                char current = characters[i];
                currentBars = EanUpcEncoder.GetUpcBars(current);
                AddBarsColumns(currentBars);
                FillBars(currentBars, false, 0, 1, index);

                endIndex = BarcodeGrid.ColumnsDefinition.Count;
                AddText(current.ToString(), index, endIndex - index, 1, 2);
            }

            index = BarcodeGrid.ColumnsDefinition.Count;
            AddBarsColumns(EanUpcAlgorithm.MiddlePattern);
            FillBars(EanUpcAlgorithm.MiddlePattern, false, 0, 2, index);

            for (int i = 6; i < 11; i++)
            {
                index = BarcodeGrid.ColumnsDefinition.Count;
                var current = characters[i];
                currentBars = EanUpcEncoder.GetUpcBars(current);
                AddBarsColumns(currentBars);
                FillBars(currentBars, true, 0, 1, index);

                endIndex = BarcodeGrid.ColumnsDefinition.Count;
                AddText(current.ToString(), index, endIndex - index, 1, 2);
            }

            index = BarcodeGrid.ColumnsDefinition.Count;

            currentBars = EanUpcEncoder.GetUpcBars(characters[11]);
            AddBarsColumns(currentBars);
            FillBars(currentBars, true, 0, 2, index);

            index = BarcodeGrid.ColumnsDefinition.Count;
            AddBarsColumns(EanUpcAlgorithm.FinderPattern);
            FillBars(EanUpcAlgorithm.FinderPattern, true, 0, 2, index);

            // index is read before the right quiet zone is added, so the check digit text starts
            // at that zone's first column.
            index = BarcodeGrid.ColumnsDefinition.Count;
            AddHorizontalQuietZone(RightQuietZoneWidth);
            TextBlock = AddText(characters[11].ToString(), index, RightQuietZoneWidth, 1, 2);
        }

        /// <summary>
        /// Expects 13 characters. The first digit gets no bars; it selects the Parity13 row that
        /// decides how digits 1 to 6 are drawn and is printed in the left quiet zone. Digits 7 to
        /// 12 are always drawn with their plain patterns.
        /// </summary>
        private void AddBarsEan13(string code)
        {
            char[] characters = code.ToCharArray();
            TextBlock = AddText(characters[0].ToString(), 0, LeftQuietZoneWidth, 1, 2);
            int index = BarcodeGrid.ColumnsDefinition.Count;

            AddBarsColumns(EanUpcAlgorithm.FinderPattern);
            FillBars(EanUpcAlgorithm.FinderPattern, true, 0, 2, index);

            int endIndex;
            byte[] parity = EanUpcAlgorithm.Parity13[characters[0]];
            for (int i = 0; i < parity.Length; i++)
            {
                index = BarcodeGrid.ColumnsDefinition.Count;
                char current = characters[i + 1];
                byte[] currentBars = EanUpcEncoder.GetUpcBars(current);
                // A parity of 0 draws the plain widths; otherwise the four widths are drawn in
                // reverse, so a, b, c, d becomes d, c, b, a.
                if (parity[i] == 0)
                {
                    AddBarsColumns(currentBars);
                    FillBars(currentBars, false, 0, 1, index);
                }
                else
                {
                    byte[] invertedCurrentBars = { currentBars[3], currentBars[2], currentBars[1], currentBars[0] };
                    AddBarsColumns(invertedCurrentBars);
                    FillBars(invertedCurrentBars, false, 0, 1, index);
                }

                endIndex = BarcodeGrid.ColumnsDefinition.Count;
                AddText(current.ToString(), index, endIndex - index, 1, 2);
            }

            index = BarcodeGrid.ColumnsDefinition.Count;
            AddBarsColumns(EanUpcAlgorithm.MiddlePattern);
            FillBars(EanUpcAlgorithm.MiddlePattern, false, 0, 2, index);

            for (int i = 7; i < 13; i++)
            {
                char current = characters[i];
                index = BarcodeGrid.ColumnsDefinition.Count;
                byte[] currentBars = EanUpcEncoder.GetUpcBars(current);
                AddBarsColumns(currentBars);
                FillBars(currentBars, true, 0, 1, index);

                endIndex = BarcodeGrid.ColumnsDefinition.Count;
                AddText(current.ToString(), index, endIndex - index, 1, 2);
            }

            index = BarcodeGrid.ColumnsDefinition.Count;
            AddBarsColumns(EanUpcAlgorithm.FinderPattern);
            FillBars(EanUpcAlgorithm.FinderPattern, true, 0, 2, index);

            AddHorizontalQuietZone(RightQuietZoneWidth);
        }

        /// <summary>
        /// Expects 8 characters split four and four around the middle pattern, with no parity table
        /// and no digit printed in either quiet zone.
        /// </summary>
        private void AddBarsEan8(string code)
        {
            char[] characters = code.ToCharArray();

            int index = BarcodeGrid.ColumnsDefinition.Count;
            AddBarsColumns(EanUpcAlgorithm.FinderPattern);
            FillBars(EanUpcAlgorithm.FinderPattern, true, 0, 2, index);

            int endIndex;
            for (int i = 0; i < 4; i++)
            {
                index = BarcodeGrid.ColumnsDefinition.Count;
                char current = characters[i];
                byte[] currentBars = EanUpcEncoder.GetUpcBars(current);
                AddBarsColumns(currentBars);
                FillBars(currentBars, false, 0, 1, index);

                endIndex = BarcodeGrid.ColumnsDefinition.Count;

                // TextBlock is assigned only when it is still null, so it keeps the first text
                // block placed by this method.
                if (TextBlock == null)
                    TextBlock = AddText(current.ToString(), index, endIndex - index, 1, 2);
                else
                    AddText(current.ToString(), index, endIndex - index, 1, 2);

            }

            index = BarcodeGrid.ColumnsDefinition.Count;
            AddBarsColumns(EanUpcAlgorithm.MiddlePattern);
            FillBars(EanUpcAlgorithm.MiddlePattern, false, 0, 2, index);

            for (int i = 4; i < 8; i++)
            {
                index = BarcodeGrid.ColumnsDefinition.Count;
                char current = characters[i];
                byte[] currentBars = EanUpcEncoder.GetUpcBars(current);
                AddBarsColumns(currentBars);
                FillBars(currentBars, true, 0, 1, index);

                endIndex = BarcodeGrid.ColumnsDefinition.Count;
                AddText(current.ToString(), index, endIndex - index, 1, 2);
            }

            index = BarcodeGrid.ColumnsDefinition.Count;
            AddBarsColumns(EanUpcAlgorithm.FinderPattern);
            FillBars(EanUpcAlgorithm.FinderPattern, true, 0, 2, index);

            AddHorizontalQuietZone(RightQuietZoneWidth);
        }

        /// <summary>
        /// Expects the 8-character code built in DrawBarcode: number system digit, six data digits
        /// and check digit. The check digit, which is the last character, selects the ParityE row.
        /// There is no middle pattern: UpcEStopPattern closes the bars, and the check digit is
        /// printed in the right quiet zone.
        /// </summary>
        private void AddBarsUpcE(string code)
        {
            char[] characters = code.ToCharArray();
            // The number system digit flips how parity is read. With '0', a parity of 0 keeps the
            // plain pattern; with any other digit, a parity of 1 does.
            bool invert = characters[0] != '0';
            TextBlock = AddText(characters[0].ToString(), 0, LeftQuietZoneWidth, 1, 2);
            int index = BarcodeGrid.ColumnsDefinition.Count;

            AddBarsColumns(EanUpcAlgorithm.FinderPattern);
            FillBars(EanUpcAlgorithm.FinderPattern, true, 0, 2, index);

            int endIndex;
            byte[] parity = EanUpcAlgorithm.ParityE[characters[characters.Length - 1]];
            for (int i = 1; i < characters.Length - 1; i++)
            {
                index = BarcodeGrid.ColumnsDefinition.Count;
                char current = characters[i];
                byte[] currentBars = EanUpcEncoder.GetUpcBars(current);

                // Trace: for number system '1' and a parity entry of 1, the digit is drawn plain;
                // a parity entry of 0 draws its widths reversed.
                if (parity[i - 1] == (invert ? 1 : 0))
                {
                    AddBarsColumns(currentBars);
                    FillBars(currentBars, false, 0, 1, index);
                }
                else
                {
                    byte[] invertedCurrentBars = { currentBars[3], currentBars[2], currentBars[1], currentBars[0] };
                    AddBarsColumns(invertedCurrentBars);
                    FillBars(invertedCurrentBars, false, 0, 1, index);
                }

                endIndex = BarcodeGrid.ColumnsDefinition.Count;
                AddText(current.ToString(), index, endIndex - index, 1, 2);
            }

            index = BarcodeGrid.ColumnsDefinition.Count;
            AddBarsColumns(EanUpcAlgorithm.UpcEStopPattern);
            FillBars(EanUpcAlgorithm.UpcEStopPattern, false, 0, 2, index);

            index = BarcodeGrid.ColumnsDefinition.Count;
            AddHorizontalQuietZone(RightQuietZoneWidth);
            AddText(characters[7].ToString(), index, RightQuietZoneWidth, 1, 2);
        }
        #endregion
    }
}
