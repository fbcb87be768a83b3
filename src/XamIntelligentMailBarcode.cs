/*
 * Draws a four-state postal barcode from 20, 25, 29 or 31 digits. The data is split into a
 * 20-digit tracking part and a routing part, and IntelligentMailEncoder turns these into a string
 * of letters. Each letter becomes a bar column whose vertical span depends on the letter, preceded
 * by an empty spacer column. The static defaults fix the X dimension and derive the
 * width-to-height ratio from it.
 */
using System;
using System.Windows;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Represents an Intelligent Mail barcode.
    /// </summary>
    [Infragistics.Windows.Licensing.UltraLicense("XamIntelligentMailBarcode", Infragistics.Windows.Licensing.UltraLicenseAttribute.WpfProductType.WPF)]
    [System.ComponentModel.LicenseProvider(typeof(Infragistics.Windows.Licensing.UltraLicenseProvider))]
    public class XamIntelligentMailBarcode : XamGridBarcode
    {
        private IntelligentMailEncoder IntelligentMailEncoder { get; set; }

        static XamIntelligentMailBarcode()
        {
            // These are some default values used for Intelligent Mail barcode
            double xDimension = 0.635;
            XDimensionProperty.OverrideMetadata(typeof(XamIntelligentMailBarcode), new PropertyMetadata(xDimension, OnXDimensionChanged));
            // The default ratio is 130 X-dimensions (82.55) divided by the converted 0.165 plus
            // four X-dimensions (2.54).
            WidthToHeightRatioProperty.OverrideMetadata(typeof(XamIntelligentMailBarcode), new PropertyMetadata(
                (130 * xDimension) / (MeasureHelper.ConvertToMilimeters(0.165) + (4 * xDimension)),
                OnWidthToHeightRatioChanged));
        }

        /// <summary>
        /// The default constructor.
        /// </summary>
        public XamIntelligentMailBarcode()
        {
            this.IntelligentMailEncoder = new IntelligentMailEncoder();
            this.DefaultStyleKey = typeof(XamIntelligentMailBarcode);

            this.LeftQuietZoneWidth = 5;
            this.RightQuietZoneWidth = 5;

            Infragistics.Windows.Utilities.ValidateLicense(typeof(XamIntelligentMailBarcode), this);
        }

        /// <summary>
        /// Determines whether barcode data is valid with respect to Intelligent Mail algorithm.
        /// </summary>
        /// <param name="data">String containing barcode data.</param>
        /// <returns>A boolean indicating whether Data is valid for Intelligent Mail.</returns>
        protected override bool ValidateData(string data)
        {
            // Null or empty data, or any length other than 20, 25, 29 or 31, fails at once, which
            // also guarantees index 1 exists below.
            if (string.IsNullOrEmpty(data) ||
                (data.Length != 20 && data.Length != 25 && data.Length != 29 && data.Length != 31))
            {
                return false;
            }

            bool isValid = base.ValidateData(data) && BarcodeAlgorithm.AreCharsValid(data, "0123456789");
            // The second digit must be 0 to 4; "12345678901234567890" passes with '2'.
            if (data[1] != '4' && data[1] != '3' && data[1] != '2' && data[1] != '1' && data[1] != '0')
            {
                return false;
            }

            return isValid;
        }

        /// <summary>
        /// Draws barcode based on provided data.
        /// </summary>
        protected override void DrawBarcode()
        {
            // Two quiet rows above and two below frame three bar rows weighted 54, 57 and 54. The
            // fills below use rows 2 to 4 and a 7-row spacer, which matches this layout.
            this.AddVerticalQuietZone(2);

            this.AddRow(54, GridUnitType.Star);
            this.AddRow(57, GridUnitType.Star);
            this.AddRow(54, GridUnitType.Star);

            this.AddVerticalQuietZone(2);

            // Intelligen mail algorithm
            string barcodeId = Data.Substring(0, 2);
            string serviceType = Data.Substring(2, 3);

            // A '9' at index 5 selects a 9-digit address part, otherwise 6, and the rest up to
            // index 20 fills the gap, so the tracking code is always the first 20 digits. Routing
            // is whatever follows: empty, 5, 9 or 11 digits.
            int domainLen = Data[5].Equals('9') ? 9 : 6;
            string addressData = Data.Substring(5, domainLen);
            string rightData = Data.Substring(5 + domainLen, 20 - (5 + domainLen));
            string routingCode = Data.Substring(20);

            string trackingCode = barcodeId + serviceType + addressData + rightData;

            string barcodeLetters = IntelligentMailEncoder.GetBarcodeLetters(routingCode, trackingCode);

            this.AddHorizontalQuietZone(this.LeftQuietZoneWidth);
            // Each letter adds a spacer column, left unfilled across all 7 rows, then a bar
            // column: A fills rows 2–3, D rows 3–4, T row 3 only, and any other letter rows 2–4.
            foreach (int v in barcodeLetters)
            {
                this.AddColumns(1);
                this.FillCell(this.BarcodeGrid.ColumnsDefinition.Count - 1, 1, 0, 7, false);

                switch (v)
                {
                    case 'A':
                        this.AddColumns(1);
                        this.FillCell(this.BarcodeGrid.ColumnsDefinition.Count - 1, 1, 2, 2, true);
                        break;
                    case 'D':
                        this.AddColumns(1);
                        this.FillCell(this.BarcodeGrid.ColumnsDefinition.Count - 1, 1, 3, 2, true);
                        break;
                    case 'T':
                        this.AddColumns(1);
                        this.FillCell(this.BarcodeGrid.ColumnsDefinition.Count - 1, 1, 3, 1, true);
                        break;
                    default:
                        this.AddColumns(1);
                        this.FillCell(this.BarcodeGrid.ColumnsDefinition.Count - 1, 1, 2, 3, true);
                        break;
                }
            }

            this.AddHorizontalQuietZone(this.RightQuietZoneWidth);
        }

        /// <summary>
        /// Generates sample data.
        /// </summary>
        /// <returns>A string representing the sample data.</returns>
        protected override string GetDesignTimeFakeData()
        {
            // Twenty digits with '2' as the second digit, so the sample passes validation with an
            // empty routing code.
            return "12345678901234567890";
        }
    }
}
