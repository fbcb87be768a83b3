/*
 * Draws a Code 128 symbol as columns of a module grid. ValidateData rejects text with characters
 * above code 255, UCC text the encoder cannot verify, and text longer than the algorithm's
 * maximum. DrawBarcode verifies and converts the data through the encoder and appends a check
 * value. It then lays out one bar pattern per value from the algorithm's table, followed by the
 * stop pattern, between two ten-module quiet zones. Row 0 holds the bars and row 1 the readable
 * text, whose visibility follows ShowText; a CodeType change redraws at once, while a ShowText
 * change only schedules an arrange.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Infragistics.Windows.Licensing;
using Infragistics.Windows;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Represents a Code128 barcode on a grid.
    /// </summary>
    [LicenseProvider(typeof(UltraLicenseProvider))]
    [UltraLicense("XamCode128Barcode", UltraLicenseAttribute.WpfProductType.VisualizationEditions)]
    public class XamCode128Barcode : XamGridBarcode
    {
        #region Constructor

        /// <summary>
        /// Registers this control's own ShowText (default true) and CodeType (default Standard),
        /// and gives the inherited XDimension and WidthToHeightRatio Code 128 defaults of 1.016 and
        /// 30.0 while keeping the shared change handlers.
        /// </summary>
        static XamCode128Barcode()
        {
            ShowTextProperty = DependencyProperty.Register("ShowText", typeof(bool), typeof(XamCode128Barcode), new PropertyMetadata(true, OnShowTextChanged));
            CodeTypeProperty = DependencyProperty.Register("CodeType", typeof(Code128CodeType), typeof(XamCode128Barcode), new PropertyMetadata(Code128CodeType.Standard, OnCodeTypeChanged));

            XDimensionProperty.OverrideMetadata(typeof(XamCode128Barcode), new PropertyMetadata(1.016, OnXDimensionChanged));
            WidthToHeightRatioProperty.OverrideMetadata(typeof(XamCode128Barcode), new PropertyMetadata(30.0, OnWidthToHeightRatioChanged));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XamCode128Barcode"/> class.
        /// </summary>
        public XamCode128Barcode()
        {
            // The algorithm supplies the pattern table, the stop pattern, the check value and the
            // length limit that ValidateData and DrawBarcode use.
            Code128Algorithm = new Code128Algorithm();
            this.DefaultStyleKey = typeof(XamCode128Barcode);
            // Quiet zones are counted in modules, and each becomes one empty star column.
            // DrawBarcode also uses both widths to place the text under the bars only.
            LeftQuietZoneWidth = 10;
            RightQuietZoneWidth = 10;
            Utilities.ValidateLicense(typeof(XamCode128Barcode), this);
        }

        #endregion //Constructor

        #region Overrides

        /// <summary>
        /// This method checks data before setting it to the <see cref="XamBarcode.Data"/> property.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        protected override bool ValidateData(string data)
        {
            // Base validation and the character range are checked before any encoder call, so
            // VerifyUccValue only sees text made of codes 0 to 255.
            if (!base.ValidateData(data) || !AreAllAscii(data))
            {
                return false;
            }

            // Only UCC mode asks the encoder to verify the text here, and an empty result means
            // the text is rejected.
            if (CodeType == Code128CodeType.Ucc)
            {
                string uccData = Code128Encoder.VerifyUccValue(data, CodeType);
                if (uccData.Length == 0)
                {
                    return false;
                }
            }
            //maximum length of Code128 barcode is 48 characters without FNC1
            if (data.Length > Code128Algorithm.MaxNumberEncodedChars)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Just a helper method to check if all the characters have an Ascii value between 0 and 255.
        /// </summary>
        /// <param name="data">The data to check if it's a valid Code128 string or not.</param>
        /// <returns>A boolean representing whether all the characters are ASCII or not. </returns>
        private static bool AreAllAscii(string data)
        {
            // char is unsigned, so the test admits codes 0 through 255: 'é' (233) passes while '€'
            // (8364) fails.
            return data.ToCharArray().All(c => c >= '\0' && c <= 255);
        }

        /// <summary>
        /// Draws the barcode.
        /// </summary>
        protected override void DrawBarcode()
        {
            // Row 0 holds the bars with a star height of WidthToHeightRatio; row 1 is an Auto row
            // that receives the text added at the end.
            AddRow(WidthToHeightRatio, GridUnitType.Star);
            AddRow(FontSize + 2 * XDimension, GridUnitType.Auto);
            // Every mode goes through VerifyUccValue with the current CodeType. An empty result is
            // reported with the InvalidAI message and leaves an empty grid.
            string data = Code128Encoder.VerifyUccValue(Data, CodeType);
            if (string.IsNullOrEmpty(data))
            {
                string msg = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("InvalidAI"));
                ErrorMessage(msg);
                ClearBarcodeGrid();
                return;
            }
            // The shown text is built from the verified data, not the raw Data: UCC mode formats
            // it through GetHumanReadableUccEan, other modes pass it through RemoveFnc1.
            string displayedText = CodeType == Code128CodeType.Ucc ? Code128Encoder.GetHumanReadableUccEan(data) : Code128Encoder.RemoveFnc1(data);

            // An empty conversion marks the control invalid and returns without bars; the two rows
            // added above stay in the grid.
            string convertData = Code128Encoder.ConvertCode(data, CodeType == Code128CodeType.Ucc);
            if (convertData.Length == 0)
            {
                this.IsValid = false;
                return;
            }
            // The check value is appended as one more character, so convertData now holds at least
            // two characters and the fixed reads of indexes 0 and 1 below are in range.
            convertData += Code128Algorithm.GenerateCheckDigit(convertData);

            AddHorizontalQuietZone(LeftQuietZoneWidth);

            char[] charArray = convertData.ToCharArray();

            // Each character's numeric value indexes Code128Chars. The pattern's widths add that
            // many columns, and FillBars then marks them starting with a printed bar. Reading
            // startColumn before AddBarsColumns keeps the fill aligned with the newly added
            // columns.
            int startColumn = this.BarcodeGrid.ColumnsDefinition.Count;
            AddBarsColumns(Code128Algorithm.Code128Chars[charArray[0]]);
            FillBars(Code128Algorithm.Code128Chars[charArray[0]], true, 0, 1, startColumn);

            startColumn = this.BarcodeGrid.ColumnsDefinition.Count;
            AddBarsColumns(Code128Algorithm.Code128Chars[charArray[1]]);
            FillBars(Code128Algorithm.Code128Chars[charArray[1]], true, 0, 1, startColumn);

            // Middle characters run from index 2 to the one before the last; with five characters
            // the loop draws indexes 2 and 3, and the check value at index 4 is drawn after it.
            for (int i = 2; i < charArray.Length - 1; i++)
            {
                int c = charArray[i];

                startColumn = this.BarcodeGrid.ColumnsDefinition.Count;
                AddBarsColumns(Code128Algorithm.Code128Chars[c]);
                FillBars(Code128Algorithm.Code128Chars[c], true, 0, 1, startColumn);
            }

            startColumn = this.BarcodeGrid.ColumnsDefinition.Count;
            AddBarsColumns(Code128Algorithm.Code128Chars[charArray[charArray.Length - 1]]);
            FillBars(Code128Algorithm.Code128Chars[charArray[charArray.Length - 1]], true, 0, 1, startColumn);

            startColumn = this.BarcodeGrid.ColumnsDefinition.Count;
            // The stop pattern comes from its own field rather than the character table, and it
            // closes the symbol before the right quiet zone.
            AddBarsColumns(Code128Algorithm.StopChar);
            FillBars(Code128Algorithm.StopChar, true, 0, 1, startColumn);

            AddHorizontalQuietZone(RightQuietZoneWidth);

            // Despite its name, this value is the text's column span: the total column count minus
            // both quiet zones. For example, 120 columns with 10 + 10 quiet modules give text
            // spanning 100 columns from column 10 in row 1.
            startColumn = this.BarcodeGrid.ColumnsDefinition.Count - LeftQuietZoneWidth - RightQuietZoneWidth;
            this.TextBlock = AddText(displayedText, LeftQuietZoneWidth, startColumn, 1, 1);
        }

        /// <summary>
        /// Returns fake data to draw when designing with Blend or the Visual Studio designer.
        /// </summary>
        /// <returns></returns>
        protected override string GetDesignTimeFakeData()
        {
            // UCC mode gets a sample with an application identifier in parentheses; other modes
            // get plain text.
            if (CodeType == Code128CodeType.Ucc)
            {
                return "(01)12345678901234";
            }
            else
            {
                return "Code 128";
            }
        }
        #endregion //Overrides

        #region Object Model

        #region Properties

        #region Public

        #region ShowText

        /// <summary>
        /// Gets or sets whether text is shown.
        /// </summary>
        public bool ShowText
        {
            get { return (bool)GetValue(ShowTextProperty); }
            set { SetValue(ShowTextProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="ShowText"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowTextProperty;

        /// <summary>
        /// A ShowText change only schedules an arrange, because the binding created by AddText
        /// already switches the text's visibility.
        /// </summary>
        private static void OnShowTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamCode128Barcode control = (XamCode128Barcode)d;
            control.View.ScheduleArrange();
        }

        #endregion //ShowText

        #region CodeType

        /// <summary>
        /// Gets or sets the Code 128 code type.
        /// </summary>
        public Code128CodeType CodeType
        {
            get { return (Code128CodeType)GetValue(CodeTypeProperty); }
            set { SetValue(CodeTypeProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="CodeType"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CodeTypeProperty;

        private static void OnCodeTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamCode128Barcode control = (XamCode128Barcode)d;
            control.OnCodeTypeChanged((Code128CodeType)e.OldValue, (Code128CodeType)e.NewValue);
        }

        /// <summary>
        /// A new code type changes both validation and encoding, so the barcode is arranged
        /// immediately instead of being scheduled.
        /// </summary>
        private void OnCodeTypeChanged(Code128CodeType oldValue, Code128CodeType newValue)
        {
            ArrangeBarcode();
        }

        #endregion //CodeType

        #endregion //Public

        #region Private

        /// <summary>
        /// Only set in the constructor; validation and drawing read its table, stop pattern, check
        /// value and limit.
        /// </summary>
        private Code128Algorithm Code128Algorithm { get; set; }

        #endregion //Private

        #region Internal

        #endregion //Internal

        #region Protected

        #endregion //Protected

        #endregion //Properties

        #region Methods

        #region Public

        #endregion //Public

        #region Private

        #endregion //Private

        #region Internal

        #endregion //Internal

        #region Protected

        #endregion //Protected

        #endregion //Methods

        #endregion //Object Model
    }
}
