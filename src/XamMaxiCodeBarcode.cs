using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Infragistics.Windows.Licensing;
using Infragistics.Windows;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Represents a MaxiCode barcode (ISO/IEC 16023).
    /// </summary>
    [LicenseProvider(typeof(UltraLicenseProvider))]
    [UltraLicense("XamMaxiCodeBarcode", UltraLicenseAttribute.WpfProductType.VisualizationEditions)]
    public class XamMaxiCodeBarcode : XamBarcode
    {
        #region Members

        internal const string ModulesPanelName = "ModulesPanel";

        #endregion //Members

        #region Constructor
        static XamMaxiCodeBarcode()
        {
            ModeProperty = DependencyProperty.Register("Mode", typeof(ModeIndicator), typeof(XamMaxiCodeBarcode), new PropertyMetadata(ModeIndicator.Mode4, OnSymbolPropertyChanged));
            PostalCodeProperty = DependencyProperty.Register("PostalCode", typeof(string), typeof(XamMaxiCodeBarcode), new PropertyMetadata(string.Empty, OnSymbolPropertyChanged));
            CountryProperty = DependencyProperty.Register("Country", typeof(int), typeof(XamMaxiCodeBarcode), new PropertyMetadata(0, OnSymbolPropertyChanged));
            ServiceClassProperty = DependencyProperty.Register("ServiceClass", typeof(int), typeof(XamMaxiCodeBarcode), new PropertyMetadata(0, OnSymbolPropertyChanged));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XamMaxiCodeBarcode"/> class.
        /// </summary>
        public XamMaxiCodeBarcode()
        {
            MaxiCodeAlgorithm = new MaxiCodeAlgorithm();
            this.DefaultStyleKey = typeof(XamMaxiCodeBarcode);
            Utilities.ValidateLicense(typeof(XamMaxiCodeBarcode), this);
        }

        #endregion //Constructor

        #region Overrides
        /// <summary>
        /// Finds the modules panel of the template and arranges the barcode.
        /// </summary>
        public override void OnApplyTemplate()
        {
            this.ModulesPanel = GetTemplateChild(ModulesPanelName) as MaxiCodeModulesPanel;
            if (this.ModulesPanel != null)
            {
                this.ModulesPanel.Barcode = this;
            }
            base.OnApplyTemplate();
            ArrangeBarcode();
        }

        /// <summary>
        /// Checks the barcode data is valid.
        /// Overridden to accept only the characters MaxiCode encodes.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        protected override bool ValidateData(string data)
        {
            return base.ValidateData(data) && BarcodeAlgorithm.AreCharsValid(data, MaxiCodeAlgorithm.ValidMaxiCodeCharSet);
        }

        /// <summary>
        /// Validates the data, encodes it and places the modules of the symbol in the modules panel.
        /// </summary>
        protected internal override void ArrangeBarcode()
        {
            if (this.ModulesPanel == null)
            {
                return;
            }
            base.ArrangeBarcode();
            this.ModulesPanel.Modules.Clear();
            if (IsValid)
            {
                try
                {
                    DrawBarcode();
                }
                catch (ArgumentException ex)
                {
                    ErrorMessage(ex);
                }
            }
            this.ModulesPanel.InvalidateMeasure();
            this.ModulesPanel.InvalidateArrange();
            View.ArrangeComplete();
        }

        /// <summary>
        /// Called when the stretch changes.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        protected override void OnStretchChanged(Stretch oldValue, Stretch newValue)
        {
            base.OnStretchChanged(oldValue, newValue);
            if (this.ModulesPanel != null)
            {
                View.ScheduleArrange();
            }
        }

        /// <summary>
        /// Applies the foreground to the modules.
        /// </summary>
        protected internal override void UpdateForeground()
        {
            if (this.ModulesPanel == null || this.ModulesPanel.FiguresPath == null)
            {
                return;
            }
            this.ModulesPanel.FiguresPath.Fill = Foreground;
        }

        /// <summary>
        /// Returns fake data to draw when designing with Blend or the Visual Studio designer.
        /// </summary>
        /// <returns></returns>
        protected override string GetDesignTimeFakeData()
        {
            return "MaxiCode";
        }
        #endregion //Overrides

        #region Object Model

        #region Properties

        #region Public

        #region Mode
        /// <summary>
        /// Gets or sets the mode of the symbol: 2 and 3 carry a postal code, country and service class in the primary message, 4 is standard, 5 has enhanced error correction, 6 programs the reader.
        /// </summary>
        public ModeIndicator Mode
        {
            get { return (ModeIndicator)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="Mode"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ModeProperty;
        #endregion //Mode

        #region PostalCode
        /// <summary>
        /// Gets or sets the postal code of the primary message in modes 2 (up to 9 digits) and 3 (up to 6 characters).
        /// </summary>
        public string PostalCode
        {
            get { return (string)GetValue(PostalCodeProperty); }
            set { SetValue(PostalCodeProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="PostalCode"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PostalCodeProperty;
        #endregion //PostalCode

        #region Country
        /// <summary>
        /// Gets or sets the three-digit country code of the primary message in modes 2 and 3.
        /// </summary>
        public int Country
        {
            get { return (int)GetValue(CountryProperty); }
            set { SetValue(CountryProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="Country"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CountryProperty;
        #endregion //Country

        #region ServiceClass
        /// <summary>
        /// Gets or sets the three-digit service class of the primary message in modes 2 and 3.
        /// </summary>
        public int ServiceClass
        {
            get { return (int)GetValue(ServiceClassProperty); }
            set { SetValue(ServiceClassProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="ServiceClass"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ServiceClassProperty;
        #endregion //ServiceClass
        #endregion //Public

        #region Private
        private MaxiCodeAlgorithm MaxiCodeAlgorithm { get; set; }
        #endregion //Private

        #region Internal
        internal MaxiCodeModulesPanel ModulesPanel { get; set; }
        #endregion //Internal
        #endregion //Properties

        #region Methods

        #region Private
        // Mode, PostalCode, Country and ServiceClass all change the symbol: arrange it again.
        private static void OnSymbolPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamMaxiCodeBarcode control = (XamMaxiCodeBarcode)d;
            control.View.ScheduleArrange();
        }

        /// <summary>
        /// Returns the SR key of the error of the first of the postal code, country and service class that is invalid
        /// for the mode, or null.
        /// </summary>
        private string GetParameterError()
        {
            if (!MaxiCodeAlgorithm.IsPostalCodeValid(PostalCode ?? string.Empty, Mode))
            {
                return "InvalidPostalCode";
            }
            if (!MaxiCodeAlgorithm.IsCountryValid(Country, Mode))
            {
                return "CountryError";
            }
            if (!MaxiCodeAlgorithm.IsServiceClassValid(ServiceClass, Mode))
            {
                return "ServiceClassError";
            }
            return null;
        }

        private void DrawBarcode()
        {
            MaxiCodeErrorCorrectionLevel level = Mode == ModeIndicator.Mode5 ? MaxiCodeErrorCorrectionLevel.Enhanced : MaxiCodeErrorCorrectionLevel.Standard;
            MaxiCodeAlgorithm.ClearProperties();
            byte[] codewords = MaxiCodeAlgorithm.GenerateEncodingData(Data, Mode, level, PostalCode, ServiceClass, Country);
            // A structured carrier header in the data brings its own postal code, country and service class.
            string error = MaxiCodeAlgorithm.IsUpsCarrierPrefixUsed ? null : GetParameterError();
            if (error != null)
            {
                throw new ArgumentException(SR.GetString(error));
            }
            if (codewords == null)
            {
                return;
            }
            // ModulesSequence[column][row] holds a fixed module (BlackModule, or 0 for white) or the 1-based number of
            // the codeword bit the module carries: bit n is bit 5 - (n - 1) % 6 of codeword (n - 1) / 6.
            for (int column = 0; column < MaxiCodeAlgorithm.ColumnCount; column++)
            {
                for (int row = 0; row < MaxiCodeAlgorithm.RowCount; row++)
                {
                    int bit = MaxiCodeAlgorithm.ModulesSequence[column][row];
                    if (bit == MaxiCodeAlgorithm.BlackModule || (bit > 0 && ((codewords[(bit - 1) / 6] >> (5 - (bit - 1) % 6)) & 1) != 0))
                    {
                        this.ModulesPanel.Modules.Add(new Module(row, column, 1, 1));
                    }
                }
            }
        }
        #endregion //Private
        #endregion //Methods

        #endregion //Object Model
    }
}
