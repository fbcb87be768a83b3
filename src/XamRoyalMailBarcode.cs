using System.ComponentModel;
using System.Windows;
using Infragistics.Controls.Barcodes;
using Infragistics.Windows.Licensing;
using Infragistics.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Represents the XamRoyalMailBarcode, which is the control that supports Royal mail barcode.
    /// </summary>
    [UltraLicense("XamRoyalMailBarcode", UltraLicenseAttribute.WpfProductType.Windows)]
    [LicenseProvider(typeof(UltraLicenseProvider))]
    public class XamRoyalMailBarcode : XamGridBarcode
    {
        #region Properties
        private RoyalMailAlgorithm RoyalMailAlgorithm
        {
            get;
            set;
        }

        #region ShowText

        /// <summary>
        /// Identifies the <see cref="ShowText"/> dependency property
        /// </summary>
        public static readonly DependencyProperty ShowTextProperty = DependencyProperty.Register("ShowText", typeof(bool), typeof(XamRoyalMailBarcode), new PropertyMetadata(true));

        /// <summary>
        /// Gets/sets whether to show the text of barcode input.
        /// </summary>
        public bool ShowText
        {
            get { return (bool)this.GetValue(ShowTextProperty); }
            set { this.SetValue(ShowTextProperty, value); }
        }
        #endregion //ShowText
        #endregion //Properties

        #region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="XamRoyalMailBarcode"/> class.
		/// </summary>
		static XamRoyalMailBarcode()
		{
			XamGridBarcode.XDimensionProperty.OverrideMetadata(typeof(XamRoyalMailBarcode), new PropertyMetadata(0.63, XamGridBarcode.OnXDimensionChanged));
			XamGridBarcode.WidthToHeightRatioProperty.OverrideMetadata(typeof(XamRoyalMailBarcode), new PropertyMetadata(11.0, XamGridBarcode.OnWidthToHeightRatioChanged));
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="XamRoyalMailBarcode"/> class.
        /// </summary>
        public XamRoyalMailBarcode()
            : base()
        {
            this.RoyalMailAlgorithm = new RoyalMailAlgorithm();
            this.DefaultStyleKey = typeof(XamRoyalMailBarcode);
            this.LeftQuietZoneWidth = 5;
            this.RightQuietZoneWidth = 5;

            Infragistics.Windows.Utilities.ValidateLicense(typeof(XamRoyalMailBarcode), this);
        }
        #endregion //Constructor

        #region Base class overrides

        /// <summary>
        /// Draws the barcode.
        /// </summary>
        /// <exception cref="InvalidOperationException">The data are invalid.</exception>
        protected override void DrawBarcode()
        {
            AddVerticalQuietZone(RoyalMailAlgorithm.TopQuietZone);
            int startBarsRow = this.BarcodeGrid.RowsDefinition.Count;
            this.AddRow(3.423, GridUnitType.Star);
            this.AddRow(2.413, GridUnitType.Star);
            this.AddRow(3.423, GridUnitType.Star);
            this.AddRow(FontSize + 2 * XDimension, GridUnitType.Auto);
            AddVerticalQuietZone(RoyalMailAlgorithm.BottomQuietZone);
            AddHorizontalQuietZone(LeftQuietZoneWidth);

            this.AddMailCharBars(RoyalMailAlgorithm.RoyalMailChars['('], startBarsRow);

            int charStart;
            int charEnd;
            foreach (var currentChar in this.Data)
            {

                charStart = this.BarcodeGrid.ColumnsDefinition.Count;
                this.AddMailCharBars(RoyalMailAlgorithm.RoyalMailChars[currentChar], startBarsRow);
                charEnd = this.BarcodeGrid.ColumnsDefinition.Count;
                this.AddText(currentChar.ToString(), charStart, charEnd - charStart, startBarsRow + 3, 1);
            }

            charStart = this.BarcodeGrid.ColumnsDefinition.Count;
            var checkSum = RoyalMailAlgorithm.GenerateCheckSum(this.Data);
            this.AddMailCharBars(RoyalMailAlgorithm.RoyalMailChars[checkSum], startBarsRow);
            charEnd = this.BarcodeGrid.ColumnsDefinition.Count;
            TextBlock = this.AddText(checkSum.ToString(), charStart, charEnd - charStart, startBarsRow + 3, 1);

            this.AddMailCharBars(RoyalMailAlgorithm.RoyalMailChars[')'], startBarsRow);
            AddHorizontalQuietZone(RightQuietZoneWidth);
        }

        /// <summary>
        /// Checks whether the data are valid.
        /// </summary>
        /// <param name="data">The data that should be checked.</param>
        /// <returns>True if barcode consists of main set data, false otherwise.</returns>
        protected override bool ValidateData(string data)
        {
            bool isValid = base.ValidateData(data) && BarcodeAlgorithm.AreCharsValid(data, "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ");
            return isValid;
        }
        /// <summary>
        /// Returns the data that is shown when the <see cref="XamGridBarcode.Data"/> is null.
        /// </summary>	
        protected override string GetDesignTimeFakeData()
        {
            return "ROYALMAIL";
        }
        #endregion      

        #region Private methods

        private void AddMailCharBars(byte[] bars, int startBarsRow)
        {
            foreach (var bar in bars)
            {

                AddColumns(1);
                FillCell(this.BarcodeGrid.ColumnsDefinition.Count - 1, 1, this.BarcodeGrid.RowsDefinition.Count - 1 - 1, 1, false);
                switch (bar)
                {
                    case 1://SHORT_BAR
                        AddColumns(1);
                        FillCell(this.BarcodeGrid.ColumnsDefinition.Count - 1, 1, startBarsRow + 1, 1, true);//1st row is standalone
                        break;
                    case 2://TALL_BAR
                        AddColumns(1);
                        FillCell(this.BarcodeGrid.ColumnsDefinition.Count - 1, 1, startBarsRow, 2, true);//1st and 2nd are now stack
                        break;
                    case 3://ASCENDER_BAR
                        AddColumns(1);
                        FillCell(this.BarcodeGrid.ColumnsDefinition.Count - 1, 1, startBarsRow + 1, 2, true);//2nd and 3rd are now stack
                        break;
                    case 4:
                    default://FULL_BAR
                        AddColumns(1);
                        FillCell(this.BarcodeGrid.ColumnsDefinition.Count - 1, 1, startBarsRow, 3, true); //all 3 rows filled
                        break;
                }
            }
        }
        #endregion //Private methods
    }
}
