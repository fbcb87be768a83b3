/*
 * Draws a Code 39 symbol as columns of a module grid. When Extended is on, ValidateData accepts
 * only codes 0 to 127; otherwise it accepts only the 43 characters of the basic set. DrawBarcode
 * can convert extended text through the encoder and can append a check character. It then lays out
 * '*' start and stop patterns around one pattern per character, with a one-module gap after each
 * pattern but the stop. The displayed text keeps the caller's data plus any check character, and
 * Extended or ShouldGenerateChecksum changes schedule a redraw through the view.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Infragistics.Windows.Licensing;
using Infragistics.Windows;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Represents a Code39 barcode on a grid.
    /// </summary>
    [LicenseProvider(typeof(UltraLicenseProvider))]
    [UltraLicense("XamCode39Barcode", UltraLicenseAttribute.WpfProductType.VisualizationEditions)]
    public class XamCode39Barcode : XamGridBarcode
    {
        #region Constructor
        /// <summary>
        /// Registers ShowText (default true) and Extended and ShouldGenerateChecksum (both default
        /// false), and overrides the inherited defaults to a ratio of 30.0 and an XDimension of
        /// 0.33.
        /// </summary>
        static XamCode39Barcode()
        {
            ShowTextProperty = DependencyProperty.Register("ShowText", typeof(bool), typeof(XamCode39Barcode), new PropertyMetadata(true, OnShowTextChanged));
            ExtendedProperty = DependencyProperty.Register("Extended", typeof(bool), typeof(XamCode39Barcode), new PropertyMetadata(false, OnExtendedChanged));
            ShouldGenerateChecksumProperty = DependencyProperty.Register("ShouldGenerateChecksum", typeof(bool), typeof(XamCode39Barcode), new PropertyMetadata(false, OnShouldGenerateChecksumChanged));
            WidthToHeightRatioProperty.OverrideMetadata(typeof(XamCode39Barcode), new PropertyMetadata(30.0, OnWidthToHeightRatioChanged));
            XDimensionProperty.OverrideMetadata(typeof(XamCode39Barcode), new PropertyMetadata(0.33, OnXDimensionChanged));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XamCode39Barcode"/> class.
        /// </summary>
        public XamCode39Barcode()
        {
            // The algorithm's Code39Chars table, indexed by character, supplies every bar pattern
            // drawn, including the '*' start and stop patterns.
            Code39Algorithm = new Code39Algorithm();
            this.DefaultStyleKey = typeof(XamCode39Barcode);
            // Ten empty modules go on each side, and DrawBarcode also subtracts both from the
            // column count to size the text.
            LeftQuietZoneWidth = 10;
            RightQuietZoneWidth = 10;
            Utilities.ValidateLicense(typeof(XamCode39Barcode), this);
        }

        #endregion //Constructor

        #region Overrides
        /// <summary>
        /// Checks the barcode data is valid. 
        /// If the barcode data is invalid nothing is drawn.  
        /// Overridden to validate using Code39 Encoding rules.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        protected override bool ValidateData(string data)
        {
            // Base checks run first; an empty string then passes both loops below because they
            // find nothing to reject.
            if (!base.ValidateData(data))
            {
                return false;
            }
            
            if (Extended)
            {
                // Extended mode allows any code from 0 to 127, so lowercase 'a' (97) passes but
                // 'é' (233) fails.
                for (int i = 0; i < data.Length; i++)
                {
                    if (data[i] > 127)
                    {
                        return false;
                    }
                }
            }
            else
            {
                for (int i = 0; i < data.Length; i++)
                {
                    // Non-extended mode accepts only digits, uppercase letters and the seven
                    // symbols - . space $ / + %. Lowercase 'a' gives IndexOf -1 and is rejected.
                    int converted = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%".IndexOf(data[i]);
                    if (converted < 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Draws the barcode.
        /// </summary>
        protected override void DrawBarcode()
        {
            AddRow(WidthToHeightRatio, GridUnitType.Star);
            AddRow(FontSize + 2 * XDimension, GridUnitType.Auto);
            string displayedData, barcodeData;
            // Both strings start as the raw data, and only barcodeData is converted for extended
            // mode, so the text under the bars shows what the caller entered.
            barcodeData = displayedData = Data;

            if (Extended)
            {
                barcodeData = Code39Encoder.ConvertCode39ExCode(barcodeData);
            }

            // The check character is computed from barcodeData, which may already be converted,
            // and is appended to both strings.
            if (ShouldGenerateChecksum)
            {
                string checkDigit = Code39Encoder.GenerateCheckDigit(barcodeData);
                // An empty check result ends drawing with only the two rows added, so the grid
                // gets no bars or text.
                if (string.IsNullOrEmpty(checkDigit))
                {
                    return;
                }
                barcodeData += checkDigit;
                displayedData += checkDigit;
            }
            AddHorizontalQuietZone(LeftQuietZoneWidth);
            // startColumn is read before the pattern's columns are added, so FillBars marks
            // exactly those new columns.
            int startColumn = this.BarcodeGrid.ColumnsDefinition.Count;
            AddBarsColumns(Code39Algorithm.Code39Chars['*']);
            FillBars(Code39Algorithm.Code39Chars['*'], true, 0, 1, startColumn);
            // One empty column follows the start pattern and each data character to separate
            // neighbouring patterns; the stop pattern gets none. For "AB" the layout is quiet
            // zone, *, gap, A, gap, B, gap, *, quiet zone.
            AddColumns(1);
            for (int i = 0; i < barcodeData.Length; i++)
            {
                startColumn = this.BarcodeGrid.ColumnsDefinition.Count;
                AddBarsColumns(Code39Algorithm.Code39Chars[barcodeData[i]]);
                FillBars(Code39Algorithm.Code39Chars[barcodeData[i]], true, 0, 1, startColumn);
                AddColumns(1);
            }
            startColumn = this.BarcodeGrid.ColumnsDefinition.Count;
            AddBarsColumns(Code39Algorithm.Code39Chars['*']);
            FillBars(Code39Algorithm.Code39Chars['*'], true, 0, 1, startColumn);
            AddHorizontalQuietZone(RightQuietZoneWidth);
            // This is the text's column span, not a column index: with 90 columns and 10 + 10
            // quiet modules, the text covers 70 columns starting at column 10 of row 1.
            startColumn = this.BarcodeGrid.ColumnsDefinition.Count - RightQuietZoneWidth - LeftQuietZoneWidth;
            this.TextBlock = AddText(displayedData, LeftQuietZoneWidth, startColumn, 1, 1);
        }
        /// <summary>
        /// Returns fake data to draw when designing with Blend or the Visual Studio designer.
        /// </summary>
        /// <returns></returns>
        protected override string GetDesignTimeFakeData()
        {
            // The sample uses only basic-set characters, so it also passes ValidateData when
            // Extended is off.
            return "CODE39";
        }
        #endregion //Overrides

        #region Object Model

        #region Properties

        #region Public

        #region ShowText
        /// <summary>
        /// Gets or sets whether to show text below the barcode.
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
        private static void OnShowTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamCode39Barcode control = (XamCode39Barcode)d;
            control.OnShowTextChanged((bool)e.OldValue, (bool)e.NewValue);
        }

        private void OnShowTextChanged(bool oldValue, bool newValue)
        {
        }
        #endregion //ShowText
        #region Extended
        /// <summary>
        /// Gets or sets whether to use the extended Code39 character set.
        /// </summary>
        public bool Extended
        {
            get { return (bool)GetValue(ExtendedProperty); }
            set { SetValue(ExtendedProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="Extended"/> dependency property
        /// </summary>
        public static readonly DependencyProperty ExtendedProperty;
        private static void OnExtendedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamCode39Barcode control = (XamCode39Barcode)d;
            control.OnExtendedChanged((bool)e.OldValue, (bool)e.NewValue);
        }

        /// <summary>
        /// Extended changes both validation and conversion, so a new arrange is scheduled.
        /// </summary>
        private void OnExtendedChanged(bool oldValue, bool newValue)
        {
            View.ScheduleArrange();
        }
        #endregion //Extended
        #region Should Generate Checksum
        /// <summary>
        /// Gets or sets whether to generate the standard checksum for the barcode.
        /// </summary>
        public bool ShouldGenerateChecksum
        {
            get { return (bool)GetValue(ShouldGenerateChecksumProperty); }
            set { SetValue(ShouldGenerateChecksumProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="ShouldGenerateChecksum"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShouldGenerateChecksumProperty;
        private static void OnShouldGenerateChecksumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamCode39Barcode control = (XamCode39Barcode)d;
            control.OnShouldGenerateChecksumChanged((bool)e.OldValue, (bool)e.NewValue);
        }

        /// <summary>
        /// Adding or dropping the check character changes the symbol's width and text, so an
        /// arrange is scheduled.
        /// </summary>
        private void OnShouldGenerateChecksumChanged(bool oldValue, bool newValue)
        {
            View.ScheduleArrange();
        }
        #endregion //Should Generate Checksum
        #endregion //Public

        #region Private
        /// <summary>
        /// Only set in the constructor; DrawBarcode reads its pattern table for the start, data and
        /// stop patterns.
        /// </summary>
        private Code39Algorithm Code39Algorithm { get; set; }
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
