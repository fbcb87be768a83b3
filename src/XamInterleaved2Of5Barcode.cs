/*
 * Draws an Interleaved 2 of 5 barcode. The digits, optionally extended by a check digit, are
 * verified by Interleaved2Of5Encoder and then drawn in pairs between the start and stop patterns.
 * In each pair the first digit supplies the bar widths and the second the space widths that
 * interleave with them. Each digit's text sits in the second grid row under that digit's share of
 * the columns. Toggling ShouldGenerateChecksum re-arranges the barcode.
 */
using System;
using System.Windows;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Represents an Interleaved 2 of 5 barcode.
    /// </summary>
    [Infragistics.Windows.Licensing.UltraLicense("XamInterleaved2Of5Barcode", Infragistics.Windows.Licensing.UltraLicenseAttribute.WpfProductType.WPF)]
    [System.ComponentModel.LicenseProvider(typeof(Infragistics.Windows.Licensing.UltraLicenseProvider))]
    public class XamInterleaved2Of5Barcode : XamGridBarcode
    {
        /// <summary>
        /// Identifies ShowText dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowTextProperty =
            DependencyProperty.Register("ShowText", typeof(bool), typeof(XamInterleaved2Of5Barcode), new PropertyMetadata(true));

        /// <summary>
        /// Identifies ShouldGenerateChecksum dependency property.
        /// </summary>
        public static readonly DependencyProperty ShouldGenerateChecksumProperty =
            DependencyProperty.Register("ShouldGenerateChecksum", typeof(bool), typeof(XamInterleaved2Of5Barcode), new PropertyMetadata(false, OnShouldGenerateChecksumChanged));

        /// <summary>
        /// Supplies the start and stop patterns, the width table indexed by digit, and the columns
        /// per character used to place the text.
        /// </summary>
        private Interleaved2Of5Algorithm Interleaved2Of5Algorithm { get; set; }

        /// <summary>
        /// Overrides the defaults for this type, setting the X dimension to 0.33 and the
        /// width-to-height ratio to 30, and keeps the shared change handlers.
        /// </summary>
        static XamInterleaved2Of5Barcode()
        {
            // These are some default values used for Interleaved2Of5 barcode
            XDimensionProperty.OverrideMetadata(typeof(XamInterleaved2Of5Barcode), new PropertyMetadata(0.33, OnXDimensionChanged));
            WidthToHeightRatioProperty.OverrideMetadata(typeof(XamInterleaved2Of5Barcode), new PropertyMetadata(30.0, OnWidthToHeightRatioChanged));
        }

        /// <summary>
        /// Initializes the <see cref="XamInterleaved2Of5Barcode"/> class.
        /// </summary>
        public XamInterleaved2Of5Barcode()
        {
            this.Interleaved2Of5Algorithm = new Interleaved2Of5Algorithm();
            this.DefaultStyleKey = typeof(XamInterleaved2Of5Barcode);

            // Quiet zones of 10 modules on each side.
            this.LeftQuietZoneWidth = 10;
            this.RightQuietZoneWidth = 10;

            Infragistics.Windows.Utilities.ValidateLicense(typeof(XamInterleaved2Of5Barcode), this);
        }

        /// <summary>
        /// Determines whether barcode data is valid with respect to Interleaved2Of5 algorithm.
        /// </summary>
        /// <param name="data">String containing barcode data.</param>
        /// <returns>A boolean indicating whether Data is valid for Interleaved2Of5.</returns>
        protected override bool ValidateData(string data)
        {
            // Any digits-only data that passes base validation is accepted; an odd digit count is
            // not rejected here.
            bool isValid = base.ValidateData(data) && BarcodeAlgorithm.AreCharsValid(data, "0123456789");

            return isValid;
        }

        /// <summary>
        /// Draws barcode based on provided data.
        /// </summary>
        protected override void DrawBarcode()
        {
            // Row 0 holds the bars at the star ratio and row 1 the text, which is FontSize plus
            // two X-dimensions tall, e.g. 12 + 0.66 = 12.66.
            double baseHeight = this.FontSize + 2.0 * this.XDimension;
            this.AddRow(this.WidthToHeightRatio, GridUnitType.Star);
            this.AddRow(baseHeight, GridUnitType.Auto);

            string modifiedData = this.Data;

            if (this.ShouldGenerateChecksum)
            {
                // The check digit is appended before verification, so the verified and drawn
                // string includes it.
                modifiedData = modifiedData + Interleaved2Of5Encoder.GenerateCheckDigit(modifiedData);
            }

            string verifiedBarcodeData = Interleaved2Of5Encoder.VerifyI25Code(modifiedData);

            this.AddHorizontalQuietZone(this.LeftQuietZoneWidth);

            // The start pattern
            int startPosition = this.BarcodeGrid.ColumnsDefinition.Count;
            this.AddBarsColumns(Interleaved2Of5Algorithm.StartPattern);
            this.FillBars(Interleaved2Of5Algorithm.StartPattern, true, 0, 1, startPosition);

            // The data generation
            int loopTimes = verifiedBarcodeData.Length / 2;
            // Digits are drawn in pairs by integer division: 8 digits give 4 pairs, and a ninth
            // digit would not be drawn by this loop.
            for (int number = 0; number < loopTimes; number++)
            {
                int col = this.BarcodeGrid.ColumnsDefinition.Count;
                // Subtracting 48, the code of '0', turns each character into an index into the
                // width table.
                int firstDigit = verifiedBarcodeData[number * 2] - 48;
                int secondDigit = verifiedBarcodeData[number * 2 + 1] - 48;
                byte[] firstChars = Interleaved2Of5Algorithm.I25Chars[firstDigit];
                byte[] secondChars = Interleaved2Of5Algorithm.I25Chars[secondDigit];

                // For each of the five elements, the first digit's width becomes filled bar
                // columns and the second digit's width becomes plain space columns. For the pair
                // "01", element i adds I25Chars[0][i] dark columns and then I25Chars[1][i] light
                // ones.
                for (int i = 0; i < 5; i++)
                {
                    startPosition = this.BarcodeGrid.ColumnsDefinition.Count;

                    this.AddColumns(firstChars[i]);
                    this.FillCell(startPosition, firstChars[i], 0, 1, true);
                    this.AddColumns(secondChars[i]);
                }

                // Each digit's text spans CharLength columns in row 1, starting at the pair's
                // first column, with the second digit right after the first; TextBlock ends up
                // holding the first digit of the last pair.
                this.TextBlock = this.AddText(firstDigit.ToString(CultureInfoHelper.CultureToUse), col, Interleaved2Of5Algorithm.CharLength, 1, 1);
                this.AddText(secondDigit.ToString(CultureInfoHelper.CultureToUse), col + Interleaved2Of5Algorithm.CharLength, Interleaved2Of5Algorithm.CharLength, 1, 1);
            }

            // The stop pattern
            startPosition = this.BarcodeGrid.ColumnsDefinition.Count;
            this.AddBarsColumns(Interleaved2Of5Algorithm.StopPattern);
            this.FillBars(Interleaved2Of5Algorithm.StopPattern, true, 0, 1, startPosition);

            this.AddHorizontalQuietZone(this.RightQuietZoneWidth);
        }

        /// <summary>
        /// Generates sample data.
        /// </summary>
        /// <returns>A string representing the sample data.</returns>
        protected override string GetDesignTimeFakeData()
        {
            // Eight digits, an even count, so all four pairs are drawn when no check digit is
            // added.
            return "01234567";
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

        #region ShouldGenerateChecksum

        /// <summary>
        /// Specifies if Interleaved2Of5 should generate check summ.
        /// </summary>
        public bool ShouldGenerateChecksum
        {
            get
            {
                return (bool)GetValue(ShouldGenerateChecksumProperty);
            }
            set
            {
                SetValue(ShouldGenerateChecksumProperty, value);
            }
        }

        private static void OnShouldGenerateChecksumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamInterleaved2Of5Barcode barcode = (XamInterleaved2Of5Barcode)d;
            barcode.OnShouldGenerateChecksumChanged((bool)e.OldValue, (bool)e.NewValue);
        }

        private void OnShouldGenerateChecksumChanged(bool oldValue, bool newValue)
        {
            // Redraws so the check digit is added or removed.
            this.ArrangeBarcode();
        }

        #endregion ShouldGenerateChecksum
    }
}
