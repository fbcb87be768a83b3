using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Infragistics.Controls.Barcodes;
using Infragistics.Windows.Licensing;
using Infragistics.Windows;
using System;
using System.Windows.Controls;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Represents the XamPdf417Barcode, which is the control that supports the PDF 417 symbology.
    /// </summary>
    [UltraLicense("XamPdf417Barcode", UltraLicenseAttribute.WpfProductType.Windows)]
    [LicenseProvider(typeof(UltraLicenseProvider))]
    public class XamPdf417Barcode : XamGridBarcode
    {
		#region Constants

		private const Pdf417ErrorCorrectionLevel DefaulErrorLevel = Pdf417ErrorCorrectionLevel.Level0;

		#endregion //Constants

		#region Members
        internal static int? NullValue = default(int?);

		private bool areColumnsAdded;

		private Pdf417Encoder encoder
		{
			get;
			set;
		}

		#endregion  // Members

        #region Properties

			#region Rows

		/// <summary>
		/// Identifies the <see cref="Rows"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RowsProperty = DependencyProperty.Register("Rows", typeof(int?), typeof(XamPdf417Barcode), new PropertyMetadata(null, OnRowsChanged));

		/// <summary>
		/// Returns or sets the explicit number of rows of the PDF 417 barcode.
		/// </summary>
		public int? Rows
		{
			get { return (int?)this.GetValue(RowsProperty); }
			set { this.SetValue(RowsProperty, value); }
		}

		private static void OnRowsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamPdf417Barcode)d).OnRowsChanged((int?)e.OldValue, (int?)e.NewValue);
		}

		private void OnRowsChanged(int? oldValue, int? newValue)
		{
			if (newValue != XamPdf417Barcode.NullValue)
			{
				if (Pdf417Algorithm.IsRowInRange(newValue.Value) == false)
				{
					string message = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("InvalidPropertyValue"), "Rows", Pdf417Algorithm.MinRows.ToString(CultureInfoHelper.CultureToUse), Pdf417Algorithm.MaxRows.ToString(CultureInfoHelper.CultureToUse));
					this.ErrorMessage(new ArgumentException(message));
					this.ClearBarcodeGrid();
					return;
				}

				if (this.Columns != XamPdf417Barcode.NullValue && Pdf417Algorithm.IsColumnInRange(this.Columns.Value))
				{
					int capacity = this.Columns.Value * newValue.Value;

					if (capacity > 928)
					{
						string message = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("PDF417InvalidRowsColumnsCombination"), newValue.Value.ToString(CultureInfoHelper.CultureToUse), this.Columns.Value.ToString(CultureInfoHelper.CultureToUse));
						this.ErrorMessage(new ArgumentException(message));
						this.ClearBarcodeGrid();
						return;
					}
				}
			}

			this.ArrangeBarcode();
		}

		#endregion //Rows

			#region Columns

		/// <summary>
		/// Identifies the <see cref="Columns"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register("Columns", typeof(int?), typeof(XamPdf417Barcode), new PropertyMetadata(null, OnColumnsChanged));

		/// <summary>
		/// Returns or sets the explicit number of columns of the PDF 417 barcode.
		/// </summary>
		public int? Columns
		{
			get { return (int?)this.GetValue(ColumnsProperty); }
			set { this.SetValue(ColumnsProperty, value); }
		}

		private static void OnColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamPdf417Barcode)d).OnColumnsChanged((int?)e.OldValue, (int?)e.NewValue);
		}

		private void OnColumnsChanged(int? oldValue, int? newValue)
		{
			if (newValue != XamPdf417Barcode.NullValue)
			{
				if (Pdf417Algorithm.IsColumnInRange(newValue.Value) == false)
				{
					string message = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("InvalidPropertyValue"), "Columns", Pdf417Algorithm.MinCols.ToString(CultureInfoHelper.CultureToUse), Pdf417Algorithm.MaxCols.ToString(CultureInfoHelper.CultureToUse));
					this.ErrorMessage(new ArgumentException(message));
					this.ClearBarcodeGrid();
					return;
				}

				if (this.Rows != XamPdf417Barcode.NullValue && Pdf417Algorithm.IsRowInRange(this.Rows.Value))
				{
					int capacity = this.Rows.Value * newValue.Value;

					if (capacity > 928)
					{
						string message = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("PDF417InvalidRowsColumnsCombination"), this.Rows.Value.ToString(CultureInfoHelper.CultureToUse), newValue.Value.ToString(CultureInfoHelper.CultureToUse));
						this.ErrorMessage(new ArgumentException(message));
						this.ClearBarcodeGrid();
						return;
					}
				}
			}

			this.ArrangeBarcode();
		}

		#endregion //Columns

			#region AspectRatio

		/// <summary>
		/// Identifies the <see cref="AspectRatio"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty AspectRatioProperty = DependencyProperty.Register("AspectRatio", typeof(double?), typeof(XamPdf417Barcode), new PropertyMetadata(null, OnAspectRatioChanged));

		/// <summary>
		/// Returns or sets the ratio between the height and the width of a single module.
		/// </summary>
		public double? AspectRatio
		{
			get { return (double?)this.GetValue(AspectRatioProperty); }
			set { this.SetValue(AspectRatioProperty, value); }
		}

		private static void OnAspectRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamPdf417Barcode)d).OnAspectRatioChanged((double?)e.OldValue, (double?)e.NewValue);
		}

		private void OnAspectRatioChanged(double? oldValue, double? newValue)
		{
			if (newValue != XamPdf417Barcode.NullValue)
			{
				if (newValue < Pdf417Algorithm.MinAspectRatio || newValue > Pdf417Algorithm.MaxAspectRatio)
				{
					string message = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("InvalidPropertyValue"), "AspectRatio", Pdf417Algorithm.MinAspectRatio.ToString(CultureInfoHelper.CultureToUse), Pdf417Algorithm.MaxAspectRatio.ToString(CultureInfoHelper.CultureToUse));
					this.ErrorMessage(new ArgumentException(message));
					this.ClearBarcodeGrid();
					return;
				}
			}

			this.ArrangeBarcode();
		}

		#endregion //AspectRatio

			#region ErrorCorrectionLevel

		/// <summary>
		/// Identifies the <see cref="ErrorCorrectionLevel"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ErrorCorrectionLevelProperty = DependencyProperty.Register("ErrorCorrectionLevel", typeof(Pdf417ErrorCorrectionLevel), typeof(XamPdf417Barcode), new PropertyMetadata(DefaulErrorLevel, OnErrorCorrectionLevelChanged));

		/// <summary>
		/// Returns or sets the explicit error correction level of the PDF 417 barcode.
		/// </summary>
		public Pdf417ErrorCorrectionLevel ErrorCorrectionLevel
		{
			get { return (Pdf417ErrorCorrectionLevel)this.GetValue(ErrorCorrectionLevelProperty); }
			set { this.SetValue(ErrorCorrectionLevelProperty, value); }
		}

		private static void OnErrorCorrectionLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamPdf417Barcode)d).OnErrorCorrectionLevelChanged((Pdf417ErrorCorrectionLevel)e.OldValue, (Pdf417ErrorCorrectionLevel)e.NewValue);
		}

		private void OnErrorCorrectionLevelChanged(Pdf417ErrorCorrectionLevel oldValue, Pdf417ErrorCorrectionLevel newValue)
		{
			this.ArrangeBarcode();
		}

		#endregion //ErrorCorrectionLevel

			#region UseMinimumErrorCorrectionLevel

		/// <summary>
		/// Identifies the <see cref="UseMinimumErrorCorrectionLevel"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty UseMinimumErrorCorrectionLevelProperty = DependencyProperty.Register("UseMinimumErrorCorrectionLevel", typeof(bool), typeof(XamPdf417Barcode), new PropertyMetadata(true, OnUseMinimumErrorCorrectionLevelChanged));

		/// <summary>
		/// Returns or sets that the error correction level should use the lowest possible error correction level when set to true, or to set the error correction level to match the predefined value when set to false.
		/// </summary>
		public bool UseMinimumErrorCorrectionLevel
		{
			get { return (bool)this.GetValue(UseMinimumErrorCorrectionLevelProperty); }
			set { this.SetValue(UseMinimumErrorCorrectionLevelProperty, value); }
		}

		private static void OnUseMinimumErrorCorrectionLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamPdf417Barcode)d).OnUseMinimumErrorCorrectionLevelChanged((bool)e.OldValue, (bool)e.NewValue);
		}

		private void OnUseMinimumErrorCorrectionLevelChanged(bool oldValue, bool newValue)
		{
			this.ArrangeBarcode();
		}

		#endregion //UseMinimumErrorCorrectionLevel

			#region EncodingMode

		/// <summary>
		/// Identifies the <see cref="EncodingMode"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty EncodingModeProperty = DependencyProperty.Register("EncodingMode", typeof(CompactionMode), typeof(XamPdf417Barcode), new PropertyMetadata(CompactionMode.Unspecified, OnEncodingModeChanged));

		/// <summary>
		/// Returns or sets the explicit compaction mode of data processing.
		/// </summary>
		public CompactionMode EncodingMode
		{
			get { return (CompactionMode)this.GetValue(EncodingModeProperty); }
			set { this.SetValue(EncodingModeProperty, value); }
		}

		private static void OnEncodingModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamPdf417Barcode)d).OnEncodingModeChanged((CompactionMode)e.OldValue, (CompactionMode)e.NewValue);
		}

		private void OnEncodingModeChanged(CompactionMode oldValue, CompactionMode newValue)
		{
			this.ArrangeBarcode();
		}

		#endregion //EncodingMode

		#endregion //Properties

        #region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="XamPdf417Barcode"/> class.
		/// </summary>
		static XamPdf417Barcode()
		{
			XamGridBarcode.XDimensionProperty.OverrideMetadata(typeof(XamPdf417Barcode), new PropertyMetadata(0.33, XamGridBarcode.OnXDimensionChanged));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="XamPdf417Barcode"/> class.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		[SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "ctor")]
        public XamPdf417Barcode()
        {
			this.encoder = new Pdf417Encoder();
            this.DefaultStyleKey = typeof(XamPdf417Barcode);

			// make sure a single module is at least one pixel wide
			double pixels = 1;
			while (MeasureHelper.GetXPixels(this.XDimension) < 1)
			{
				this.XDimension = Math.Round(MeasureHelper.GetXMilimeters(pixels), 3);
				pixels += 0.01;
			}

			this.encoder.YDimension = this.WidthToHeightRatio * this.XDimension;

			Infragistics.Windows.Utilities.ValidateLicense(typeof(XamPdf417Barcode), this);
        }

		#endregion //Constructor

		#region Base Class Overrides

		#region ValidateData

		/// <summary>
		/// Checks if the data could be encoded.
		/// </summary>
		/// <param name="data">The data to verify.</param>
		/// <returns>True if it is valid, false otherwise.</returns>
		protected override bool ValidateData(string data)
		{
			bool isValid = base.ValidateData(data);

			if (isValid == false)
			{
				return false;
			}

			if (IsDataSupported(data) == false)
			{
				return false;
			}

			int correctionCodewordsCount = Pdf417Algorithm.GetErrorCorrectionCodewordCount((int)this.ErrorCorrectionLevel);
			int codewordAvailableCount = 925 - correctionCodewordsCount;

			int maxCapacity = 0;

			switch (this.EncodingMode)
			{
				case CompactionMode.Byte:
					maxCapacity = (int)Math.Floor(codewordAvailableCount * 1.2 - 2);
					break;
				case CompactionMode.Numeric:
					maxCapacity = (int)Math.Floor(codewordAvailableCount * 2.93);
					break;
				case CompactionMode.Text:
					maxCapacity = codewordAvailableCount * 2;
					break;
				case CompactionMode.Unspecified:
				default:
					maxCapacity = Pdf417Algorithm.AbsoluteMaxTextSize;
					break;
			}

			if (data.Length > maxCapacity || isValid == false)
			{
				return false;
			}

			return true;
		}

		private static bool IsDataSupported(string text)
		{
			char[] chars = text.ToCharArray();

			foreach (char symbol in chars)
			{
				if (symbol >= 256)
				{
					return false;
				}
			}

			return true;
		}

		#endregion //ValidateData

		#region ValidateParameters

		/// <summary>
		/// Checks if the values of the properties are correct.
		/// </summary>
		/// <returns>True if they are valid, false otherwise.</returns>
		protected override bool ValidateParameters()
		{
			bool valid = base.ValidateParameters();

			if (this.Columns != XamPdf417Barcode.NullValue)
			{
				valid = valid && Pdf417Algorithm.IsColumnInRange((int)this.Columns);
			}
			
			if (this.Rows != XamPdf417Barcode.NullValue)
			{
				valid = valid && Pdf417Algorithm.IsRowInRange((int)this.Rows);
			}

			int capacity;

			if (this.Rows != XamPdf417Barcode.NullValue && this.Columns != XamPdf417Barcode.NullValue)
			{
				capacity = (int)this.Rows * (int)this.Columns;

				if (capacity > 928)
				{
					valid = false;
				}
			}

			if (this.AspectRatio != XamPdf417Barcode.NullValue)
			{
				valid = valid && Pdf417Algorithm.IsAspectRatioValid((double)this.AspectRatio);
			}

			return valid;
		}

		#endregion //ValidateParameters

		#region DrawBarcode

		/// <summary>
		/// Draws the Barcode.
		/// </summary>
		protected override void DrawBarcode()
		{
			try
			{
				Pdf417ErrorCorrectionLevel ecLevel = this.ErrorCorrectionLevel;
				var msg = this.encoder.GenerateBarcodeMsg(this.Data, this.EncodingMode, ref ecLevel, this.UseMinimumErrorCorrectionLevel, new SizeSettings(this.Columns, this.Rows, this.AspectRatio), this.XDimension);
				
				if (!string.IsNullOrEmpty(msg))
				{
					if (ecLevel != this.ErrorCorrectionLevel)
					{
						this.ErrorCorrectionLevel = ecLevel;
					}

					this.DrawBarcodeMatrix(msg);
				}
			}
			catch (ArgumentException exc)
			{
				this.ErrorMessage(exc);

				this.ClearBarcodeGrid();
			}
		}

		/// <summary>
		/// Returns the data that is shown when the <see cref="XamGridBarcode.Data"/> is null.
		/// </summary>		
		protected override string GetDesignTimeFakeData()
		{
			return "Pdf 417";
		}
		#endregion //DrawBarcode

		#region CalculateAspectRatio
		/// <summary>
		/// Gets the aspect ratio for this instance.
		/// </summary>
		/// <returns>The aspect ratio for this element.</returns>
		protected internal override double CalculateAspectRatio()
		{
			if (this.IsValid == false)
			{
				return base.CalculateAspectRatio();
			}

			if (this.BarcodeGrid.RowsDefinition.Count != 0)
			{
				// the explicit aspect ratio applies only when neither columns nor rows are set
				if (this.AspectRatio != XamPdf417Barcode.NullValue && this.Rows == XamPdf417Barcode.NullValue && this.Columns == XamPdf417Barcode.NullValue)
				{
					return 1 / (double)this.AspectRatio;
				}
				else
				{
					return (double)this.BarcodeGrid.ColumnsDefinition.Count / (double)this.BarcodeGrid.RowsDefinition.Count;
				}
			}
			else
				return 0.5;
		}

		/// <summary>
		/// Gets the default size of the barcode.
		/// </summary>
		/// <param name="aspectRatio">The aspect ratio.</param>
		/// <returns>The default size of the barcode.</returns>
		protected internal override Size CalculateDefaultSize(double aspectRatio)
		{
			if (this.IsValid == false)
			{
				return base.CalculateDefaultSize(aspectRatio);
			}

			double width = this.BarcodeGrid.ColumnsDefinition.Count * MeasureHelper.GetXPixels(this.XDimension);
			double height = this.BarcodeGrid.RowsDefinition.Count * MeasureHelper.GetYPixels(this.encoder.YDimension);

			if (this.AspectRatio != XamPdf417Barcode.NullValue && this.Rows == XamPdf417Barcode.NullValue && this.Columns == XamPdf417Barcode.NullValue)
			{
				height = width * (double)this.AspectRatio;
			}

			return new Size(width, height);
		}
		#endregion //CalculateAspectRatio

		#region OnWidthToHeightRatioChanged
		internal override void OnWidthToHeightRatioChanged(double oldValue, double newValue)
		{
			if (newValue > 0 && this.encoder != null)
			{
				this.encoder.YDimension =  newValue * this.XDimension;
			}
			
			base.OnWidthToHeightRatioChanged(oldValue, newValue);
		}
		#endregion //OnWidthToHeightRatioChanged

		#region OnXDimensionChanged
		internal override void OnXDimensionChanged(double oldValue, double newValue)
		{
			if (newValue > 0 && this.encoder != null)
			{
				this.encoder.YDimension = this.WidthToHeightRatio * newValue;
			}

			base.OnXDimensionChanged(oldValue, newValue);
		}
		#endregion //OnXDimensionChanged

		#endregion //Base Class Overrides

		#region Private methods

		private void DrawBarcodeMatrix(string msg)
		{
			// set the empty column and row at the beginning
			this.AddVerticalQuietZone(2);
			this.AddHorizontalQuietZone(2);

			this.EncodeCodewordsIntoBars(msg);

			// set the empty column and row at the end
			this.AddHorizontalQuietZone(2);
			this.AddVerticalQuietZone(2);
		}


		private void EncodeCodewordsIntoBars(string codewords)
		{
			int chCounter = 0;
			int ecLevel = (int)this.ErrorCorrectionLevel;

			this.areColumnsAdded = false;

			for (int i = 0; i < this.encoder.CodeRowsNumber; i++)
			{
				// add a row for every code row
				base.AddRow(1, GridUnitType.Star);

				// add columns for the start and stop symbols and all the codewords just once
				if (this.areColumnsAdded == false)
				{
					this.AddColumns(17);  // start symbol
					this.AddColumns(17);  // left row indicators
					
					// for every column codeword add one more column
					for (int j = 0; j < this.encoder.CodeColumnsNumber; j++)
					{
						this.AddColumns(17);  // all codewords 
					}

					this.AddColumns(17);  // right row indicators
					this.AddColumns(18);  // stop symbol has 18 cells

					this.areColumnsAdded = true;
				}
			}

			for (int row = 0; row < this.encoder.CodeRowsNumber; row++)
			{
				// every row is associated with cluster which always has the rows of modulo 3
				int cluster = row % 3;
				int[] patterns = Pdf417Encoder.Clusters[cluster];
				int leftRowIndicatorCodeword;
				int rightRowIndicatorCodeword;
				int column;

				switch (cluster)
				{
					case 0:
						leftRowIndicatorCodeword = 30 * (row / 3) + (this.encoder.CodeRowsNumber - 1) / 3;
						rightRowIndicatorCodeword = 30 * (row / 3) + this.encoder.CodeColumnsNumber - 1;
						break;
					case 1:
						leftRowIndicatorCodeword = 30 * (row / 3) + ecLevel * 3 + (this.encoder.CodeRowsNumber - 1) % 3;
						rightRowIndicatorCodeword = 30 * (row / 3) + (this.encoder.CodeRowsNumber - 1) / 3;
						break;
					case 2:
					default:
						leftRowIndicatorCodeword = 30 * (row / 3) + this.encoder.CodeColumnsNumber - 1;
						rightRowIndicatorCodeword = 30 * (row / 3) + ecLevel * 3 + (this.encoder.CodeRowsNumber - 1) % 3;
						break;
				}

				// always start at the left column
				column = 2;

				// start Symbol is 17 cell long and is always the word of 130728
				this.EncodeChar(Pdf417Algorithm.StartChar, 17, row + 2, column);

				// move the pointer to the next column
				column += 17;

				// add another 17 cell long column which is got form the clusters array and is always associated with the current row
				this.EncodeChar(patterns[leftRowIndicatorCodeword], 17, row + 2, column);

				// move the pointer to the next column
				column += 17;

				// go thrue the codewords and for each codeword add another colum which is got from the clusters array and is associated with the current codeword and row
				for (int idx = 0; idx < this.encoder.CodeColumnsNumber; idx++)
				{
					this.EncodeChar(patterns[codewords[chCounter++]], 17, row + 2, column);

					// move the pointer to the next column
					column += 17;
				}

				// another 17 cell long column which is got form the clusters array and is always associated with the current row
				this.EncodeChar(patterns[rightRowIndicatorCodeword], 17, row + 2, column);

				// move the pointer to the next column
				column += 17;

				// stop symbol is 18 cells long and is always the word of 260649
				this.EncodeChar(Pdf417Algorithm.StopChar, 18, row + 2, column);
			}
		}

		private void EncodeChar(int pattern, int len, int startRow, int startColumn)
		{
			// start with the left-most module. This assumes that the start value intends that a bar is drawn (ie a 1 module)
			int map = (1 << (len - 1));

			// it is assumed that in the first iteration (with the left-most module) this will be true
			bool color = ((pattern & map) != 0);

			bool last = ((pattern & map) != 0);

			bool next;

			// initialize so that the first module continues the current run
			bool check_color = !(last ^ color);

			int w = 0;

			for (int i = 0; i < len; i++)
			{
				last = ((pattern & map) != 0);
				next = !(last ^ color);

				if (next != check_color)
				{
					this.FillCell(startColumn + i - w, w, startRow, 1, check_color);
					w = 1;
				}
				else
				{
					w += 1;
				}

				map >>= 1;
				check_color = next;
			}

			if (w > 0)
			{
				this.FillCell(startColumn + len - w, w, startRow, 1, check_color);
			}
		}

		#endregion //Private methods

		#region Helpers
		internal static bool IsNullValue(int? value)
		{
			return !value.HasValue;
		} 
		#endregion // Helpers
	}
}
