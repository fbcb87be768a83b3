using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Infragistics;
using Infragistics.Controls.Primitives;
using Infragistics.Controls.Barcodes;
using System.Diagnostics.CodeAnalysis;
using Infragistics.Windows.Licensing;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
    /// A control that is capable of rendering a QR code image.
	/// </summary>
	[WidgetModule("QRCodeBarcode")]
	[MainWidget("QRCodeBarcode")]
	[LicenseProvider(typeof(UltraLicenseProvider))]
	[UltraLicense("XamQRCodeBarcode", UltraLicenseAttribute.WpfProductType.Indigo)]
    public class XamQRCodeBarcode : XamGridBarcode
	{
		#region Private Members

		#region Encoder

		private QRCodeEncoder Encoder { get; set; }

		#endregion //Encoder

		#endregion //Private Members

		#region Constructor

		static XamQRCodeBarcode()
		{
			// modify the base dependency property
			XamGridBarcode.XDimensionProperty.OverrideMetadata(
				typeof(XamQRCodeBarcode),
				new PropertyMetadata(0.7,
				new PropertyChangedCallback(XamGridBarcode.OnXDimensionChanged)));
		}

		/// <summary>
        /// Initializes a new instance of the <see cref="XamQRCodeBarcode"/> class.
		/// </summary>
		public XamQRCodeBarcode()
		{
            this.DefaultStyleKey = typeof(XamQRCodeBarcode);

			this.Encoder = new QRCodeEncoder(this);

			Infragistics.Windows.Utilities.ValidateLicense(typeof(XamQRCodeBarcode), this);
		}

		#endregion //Constructor

		#region Base Class Overrides

		#region ValidateData

		/// <summary>
		/// Validates the DataSource data against a list of possible invalid data and its given length.
		/// </summary>
		/// <param name="data">Data string provided by the user.</param>
		/// <returns>Boolean value; true if the given data is valid and usable, false otherwise.</returns>
		protected override bool ValidateData(string data)
		{
			bool isValid = base.ValidateData(data);

			if (isValid == true)
			{
				int maxDataLength = this.EncodingMode != EncodingMode.Undefined ?
					QRCodeAlgorithm.MaxDataLength[(int)this.EncodingMode][(int)this.ErrorCorrectionLevel] :
					0;

				if (this.EncodingMode != EncodingMode.Undefined && data.Length > maxDataLength)
				{
					isValid = false;
				}
			}

			return isValid;
		}

		#endregion //ValidateData

		#region ValidateParameters

		protected override bool ValidateParameters()
		{
			// validate AppIndicator string
			bool paramsAreValid = base.ValidateParameters();

			if (this.Fnc1Mode == Infragistics.Controls.Barcodes.Fnc1Mode.Industry)
			{
				if (paramsAreValid)
					paramsAreValid = QRCodeEncoder.IsApplicationIndicatorValid(this.ApplicationIndicator);
			}

			return paramsAreValid && QRCodeEncoder.IsEciInRange(this.EciNumber);
		}

		#endregion //ValidateParameters

		#region DrawBarcode

		/// <summary>
		/// Draws the backround grid structure. This method is called every time there is a need to re-arrange the control.
		/// </summary>
		protected override void DrawBarcode()
		{
			// exit conditions
			if (this.Encoder == null)
				return;

			// add quiet zones
			this.AddVerticalQuietZone(4);
			this.AddHorizontalQuietZone(4);

			// get encoded bit stream from data
			int[][] bitStream;
			try
			{
				bitStream = this.Encoder.EncodeData();

                this.TransformBitsIntoBars(bitStream);
			}
			catch (ArgumentException ex)
			{
				this.ErrorMessage(ex);

				this.ClearBarcodeGrid();

				return;
			}

			// add another quiet zones
			this.AddHorizontalQuietZone(4);
			this.AddVerticalQuietZone(4);
		}

		#endregion //DrawBarcode

		#region CalculateDefaultSize

		/// <summary>
		/// Calculates the default size for the user control, in case if the actual size is still unknown.
		/// </summary>
		/// <param name="aspectRatio">Desired aspect ratio for the user control.</param>
		/// <returns>Size for the user control.</returns>
		protected internal override Size CalculateDefaultSize(double aspectRatio)
		{
			if (this.IsValid == false)
				return base.CalculateDefaultSize(aspectRatio);

			double widthOfGrid = this.BarcodeGrid.ColumnsDefinition.Count * MeasureHelper.GetXPixels(this.XDimension);
			double heightOfGrid = this.BarcodeGrid.RowsDefinition.Count * MeasureHelper.GetYPixels(this.XDimension);

			Size size = new Size(Math.Floor(widthOfGrid), Math.Floor(heightOfGrid));

			return size;
		}

		#endregion //CalculateDefaultSize

		#region Helper Methods

		#region TransformBitsIntoBars

		private void TransformBitsIntoBars(int[][] bitStream)
		{
			bool columnsAdded = false;
			for (int row = 0; row < bitStream.Length; row++)
			{
				this.AddRow(1.0, GridUnitType.Star);

				if (columnsAdded == false)
				{
					for (int column = 0; column < bitStream.Length; column++)
					{
						this.AddColumns(1.0);
					}
					columnsAdded = true;
				}
			}

			for (int row = 0; row < bitStream.Length; row++)
			{
				for (int column = 0; column < bitStream.Length; column++)
				{
					if (bitStream[column][row] != 0)
					{
						this.FillCell(column + 4, 1, row + 4, 1, true);
					}
				}
			}
		}

		#endregion //TransformBitsIntoBars

		#region GetDesignTimeFakeData

		protected override string GetDesignTimeFakeData()
		{
			switch (this.EncodingMode)
			{
				case EncodingMode.Numeric:
					return "01234567";

				case EncodingMode.Alphanumeric:
					return "HTTP://BARCODE.EXAMPLE";

				default:
					return "http://barcode.example";
			}
		}

		#endregion //GetDesignTimeFakeData

		#endregion //Helper Methods

		#region CalculateAspectRatio

		/// <summary>
		/// Calculates the aspect ratio when for barcodes that are un-stretchable.
		/// </summary>
		/// <returns>Aspect ratio value.</returns>
		protected internal override double CalculateAspectRatio()
		{
			double aspectRatio = 1.0;

			return aspectRatio;
		}

		#endregion //CalculateAspectRatio

		#endregion Base Class Overrides

        #region Dependency Properties

        #region ErrorCorrectionLevel

		/// <summary>
		/// Identifies the <see cref="ErrorCorrectionLevel"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ErrorCorrectionLevelProperty =
			DependencyProperty.Register("ErrorCorrectionLevel",
			typeof(QRCodeErrorCorrectionLevel), typeof(XamQRCodeBarcode),
			new PropertyMetadata(QRCodeErrorCorrectionLevel.Medium, new PropertyChangedCallback(OnErrorCorrectionLevelChanged)));

		/// <summary>
		/// Gets or sets the value for error correction level.
		/// </summary>
        [WidgetDefaultString("medium")]
		public QRCodeErrorCorrectionLevel ErrorCorrectionLevel
		{
			get
			{
				return (QRCodeErrorCorrectionLevel)this.GetValue(ErrorCorrectionLevelProperty);
			}
			set
			{
				this.SetValue(ErrorCorrectionLevelProperty, value);
			}
		}
		private static void OnErrorCorrectionLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamQRCodeBarcode)d).OnErrorCorrectionLevelChanged((QRCodeErrorCorrectionLevel)e.OldValue, (QRCodeErrorCorrectionLevel)e.NewValue);
		}

		private void OnErrorCorrectionLevelChanged(QRCodeErrorCorrectionLevel oldValue, QRCodeErrorCorrectionLevel newValue)
		{
			this.View.ScheduleArrange();
        }

        #endregion //ErrorCorrectionLevel

        #region SizeVersion

		/// <summary>
		/// Identifies the <see cref="SizeVersion"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SizeVersionProperty =
			DependencyProperty.Register("SizeVersion",
			typeof(SizeVersion), typeof(XamQRCodeBarcode),
			new PropertyMetadata(Infragistics.Controls.Barcodes.SizeVersion.Undefined, new PropertyChangedCallback(OnSizeVersionChanged)));

		/// <summary>
		/// Gets or sets the value for size version.
		/// </summary>
        [WidgetDefaultString("undefined")]
		public SizeVersion SizeVersion
		{
			get
			{
				return (SizeVersion)this.GetValue(SizeVersionProperty);
			}
			set
			{
				this.SetValue(SizeVersionProperty, value);
			}
		}
		private static void OnSizeVersionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamQRCodeBarcode)d).OnSizeVersionChanged((SizeVersion)e.OldValue, (SizeVersion)e.NewValue);
		}

		private void OnSizeVersionChanged(SizeVersion oldValue, SizeVersion newValue)
		{
			this.View.ScheduleArrange();
        }

        #endregion //SizeVersion

        #region EncodingMode

		/// <summary>
		/// Identifies the <see cref="EncodingMode"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty EncodingModeProperty =
			DependencyProperty.Register("EncodingMode",
			typeof(EncodingMode), typeof(XamQRCodeBarcode),
			new PropertyMetadata(Infragistics.Controls.Barcodes.EncodingMode.Undefined, new PropertyChangedCallback(OnEncodingModeChanged)));

		/// <summary>
		/// Gets or sets the value for encoding mode.
		/// </summary>
        [WidgetDefaultString("undefined")]
		public EncodingMode EncodingMode
		{
			get
			{
				return (EncodingMode)this.GetValue(EncodingModeProperty);
			}
			set
			{
				this.SetValue(EncodingModeProperty, value);
			}
		}
		private static void OnEncodingModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamQRCodeBarcode)d).OnEncodingModeChanged((EncodingMode)e.OldValue, (EncodingMode)e.NewValue);
		}

		private void OnEncodingModeChanged(EncodingMode oldValue, EncodingMode newValue)
		{
			this.View.ScheduleArrange();
        }

        #endregion //EncodingMode

        #region EciNumber

		/// <summary>
		/// Identifies the <see cref="EciNumber"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty EciNumberProperty =
			DependencyProperty.Register("EciNumber",
			typeof(int), typeof(XamQRCodeBarcode),
			new PropertyMetadata(3, new PropertyChangedCallback(OnEciNumberChanged)));

		/// <summary>
		/// Gets or sets the value for ECI number.
		/// </summary>
        [WidgetDefaultNumber(3)]
		public int EciNumber
		{
			get
			{
				return (int)this.GetValue(EciNumberProperty);
			}
			set
			{
				this.SetValue(EciNumberProperty, value);
			}
		}
		private static void OnEciNumberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamQRCodeBarcode)d).OnEciNumberChanged((int)e.OldValue, (int)e.NewValue);
		}

		private void OnEciNumberChanged(int oldValue, int newValue)
		{
			if (newValue != oldValue)
			{
				if (QRCodeEncoder.IsEciInRange(newValue) == false)
				{
					string msg = SR.GetString("InvalidPropertyValue")
						.Replace("{0}", "EciNumber")
						.Replace("{1}", "-1".PadLeft(6, '0'))
						.Replace("{2}", "999999");

					GridBarcodeView.ErrorMessage(msg);

					return;
				}

				this.View.ScheduleArrange();
			}
		}

        #endregion //EciNumber

        #region EciHeaderDisplayMode

		/// <summary>
		/// Identifies the <see cref="EciHeaderDisplayMode"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty EciHeaderDisplayModeProperty =
			DependencyProperty.Register("EciHeaderDisplayMode",
			typeof(HeaderDisplayMode), typeof(XamQRCodeBarcode),
			new PropertyMetadata(HeaderDisplayMode.Hide, new PropertyChangedCallback(OnEciHeaderDisplayModeChanged)));

		/// <summary>
		/// Gets or sets the value for ECI header display mode.
		/// </summary>
        [WidgetDefaultString("hide")]
		public HeaderDisplayMode EciHeaderDisplayMode
		{
			get
			{
				return (HeaderDisplayMode)this.GetValue(EciHeaderDisplayModeProperty);
			}
			set
			{
				this.SetValue(EciHeaderDisplayModeProperty, value);
			}
		}
		private static void OnEciHeaderDisplayModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamQRCodeBarcode)d).OnEciHeaderDisplayModeChanged((HeaderDisplayMode)e.OldValue, (HeaderDisplayMode)e.NewValue);
		}

		private void OnEciHeaderDisplayModeChanged(HeaderDisplayMode oldValue, HeaderDisplayMode newValue)
		{
			if (newValue != oldValue)
			{
				this.View.ScheduleArrange();
			}
        }

        #endregion //EciHeaderDisplayMode

        #region Fnc1Mode

		/// <summary>
		/// Identifies the <see cref="Fnc1Mode"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty Fnc1ModeProperty =
			DependencyProperty.Register("Fnc1Mode",
			typeof(Fnc1Mode), typeof(XamQRCodeBarcode),
			new PropertyMetadata(Infragistics.Controls.Barcodes.Fnc1Mode.None, new PropertyChangedCallback(OnFnc1ModeChanged)));

		/// <summary>
		/// Gets or sets the value for FNC1 mode.
		/// </summary>
        [WidgetDefaultString("none")]
		public Fnc1Mode Fnc1Mode
		{
			get
			{
				return (Fnc1Mode)this.GetValue(Fnc1ModeProperty);
			}
			set
			{
				this.SetValue(Fnc1ModeProperty, value);
			}
		}
		private static void OnFnc1ModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamQRCodeBarcode)d).OnFnc1ModeChanged((Fnc1Mode)e.OldValue, (Fnc1Mode)e.NewValue);
		}

		private void OnFnc1ModeChanged(Fnc1Mode oldValue, Fnc1Mode newValue)
		{
			this.View.ScheduleArrange();
        }

        #endregion //Fnc1Mode

        #region ApplicationIndicator

		/// <summary>
		/// Identifies the <see cref="ApplicationIndicator"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ApplicationIndicatorProperty =
			DependencyProperty.Register("ApplicationIndicator",
			typeof(string), typeof(XamQRCodeBarcode),
			new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnApplicationIndicatorChanged)));

		/// <summary>
		/// Gets or sets the value for application indicator.
		/// </summary>
        [WidgetDefaultString("")]
		public string ApplicationIndicator
		{
			get
			{
				return (string)this.GetValue(ApplicationIndicatorProperty);
			}
			set
			{
				this.SetValue(ApplicationIndicatorProperty, value);
			}
		}
		private static void OnApplicationIndicatorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamQRCodeBarcode)d).OnApplicationIndicatorChanged((string)e.OldValue, (string)e.NewValue);
		}

		private void OnApplicationIndicatorChanged(string oldValue, string newValue)
		{
			if (string.IsNullOrEmpty(newValue) == false && QRCodeEncoder.IsApplicationIndicatorValid(newValue) == false)
			{
				string msg = SR.GetString("InvalidPropertyValue")
					.Replace("{0}", "ApplicationIndicator")
					.Replace("{1}", "{a-z, A-Z, 00")
					.Replace("{2}", "99}");

				GridBarcodeView.ErrorMessage(msg);
			}
			else
				this.View.ScheduleArrange();
        }

        #endregion //ApplicationIndicator

        #endregion Dependency Properties
    }
}
