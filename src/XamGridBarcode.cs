/*
 * Lays out one-dimensional barcodes on a grid of equal star columns, one per module. Subclasses
 * implement DrawBarcode with AddRow, AddHorizontalQuietZone, AddBarsColumns, FillBars and AddText,
 * which add columns and record printed bars and the label position as Module entries.
 * ArrangeBarcode drives each redraw: it clears the grid for invalid data or dimensions. When the
 * data is valid and no draw is under way, it runs BeginDrawBarcode, DrawBarcode and EndDrawBarcode
 * in order, then has the view measure the grid and complete the arrange. CalculateDefaultSize and
 * CalculateAspectRatio turn the column count, XDimension and ratio into pixel sizes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Infragistics.Controls.Barcodes.VisualData;
using Infragistics.Controls.Primitives;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Base class for barcodes that are drawn on a grid of modules.
    /// </summary>
    public abstract class XamGridBarcode : XamBarcode
    {
        #region Members

        /// <summary>
        /// Name given to the exported rectangle path in ExportVisualDataInternal.
        /// </summary>
        internal const string BarcodeGridName = "BarcodeGrid";

        private int _leftQuietZoneWidth;
        private int _rightQuietZoneWidth;
        /// <summary>
        /// Starts true so the first ArrangeBarcode draws. ArrangeBarcode sets it false while
        /// drawing, so a nested call made during drawing only measures and returns.
        /// </summary>
        private bool _isSymbolGenerated = true;

        #endregion //Members

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="XamGridBarcode"/> class.
        /// </summary>
        protected XamGridBarcode()
        {
            // Derived constructors run after this one and set their own style key, so this value
            // stays only for types that do not.
            this.DefaultStyleKey = typeof(XamGridBarcode);
            this.BarcodeAlgorithm = new BarcodeAlgorithm();
            double pixels = 1;
            // Raises XDimension until it maps to at least one device pixel, trying 1.00, 1.01,
            // 1.02 pixels and so on, each converted back to millimeters and rounded to three
            // decimals. A value already covering a pixel is left unchanged. The value read here is
            // the default for the actual control type, such as 1.016 for Code 128.
            while (MeasureHelper.GetXPixels(XDimension) < 1)
            {
                XDimension = Math.Round(MeasureHelper.GetXMilimeters(pixels), 3);
                pixels += 0.01;
            }
        }

        #endregion //Constructor

        #region Overrides

        internal override XamBarcodeView CreateView()
        {
            // The view created here is kept by OnViewCreated as GridBarcodeView, which
            // ArrangeBarcode and the property handlers use.
            return new XamGridBarcodeView(this);
        }

        internal override void OnViewCreated(XamBarcodeView view)
        {
            base.OnViewCreated(view);
            GridBarcodeView = (XamGridBarcodeView)view;
        }

        /// <summary>
        /// Checks whether the grid specific parameters are valid.
        /// </summary>
        /// <returns></returns>
        protected override bool ValidateParameters()
        {
            // Same XDimension range as the change handler, plus a positive ratio, so XDimension
            // 0.005 or a ratio of 0 fails here.
            return base.ValidateParameters() && WidthToHeightRatio > 0 && XDimension >= 0.01 && XDimension <= 100;
        }

        /// <summary>
        /// Arranges the barcode when the template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // ArrangeBarcode returns at once while BarcodeGrid is null, so this is where drawing
            // can first happen after the template is applied.
            ArrangeBarcode();
        }

        /// <summary>
        /// Called when the stretch changes.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        protected override void OnStretchChanged(Stretch oldValue, Stretch newValue)
        {
            base.OnStretchChanged(oldValue, newValue);
            // A stretch change before the grid exists needs no arrange, since ArrangeBarcode would
            // return without drawing.
            if (this.BarcodeGrid != null)
            {
                View.ScheduleArrange();
            }
        }

        /// <summary>
        /// Validates and draws the barcode.
        /// </summary>
        protected internal override void ArrangeBarcode()
        {
            if (this.BarcodeGrid == null)
            {
                return;
            }
            base.ArrangeBarcode();
            if (!IsValid)
            {
                ClearBarcodeGrid();
            }
            else if (!IsDimensionValid())
            {
                string msg = SR.GetString("InvalidDimension");
                Exception ex = new ArgumentException(msg);
                ErrorMessage(ex);
                ClearBarcodeGrid();
            }

            // When the data is invalid, or a drawing pass is already under way, the grid is only
            // measured and the arrange is reported complete without drawing.
            if (!IsValid || !IsSymbolGenerated)
            {
                GridBarcodeView.MeasureBarcodeGrid();
                View.ArrangeComplete();
                return;
            }

            // Cleared before drawing, so an ArrangeBarcode call triggered while drawing does not
            // start a second pass.
            IsSymbolGenerated = false;
            // ArgumentExceptions thrown while drawing are passed to ErrorMessage instead of
            // escaping to the caller.
            try
            {
                BeginDrawBarcode();
                DrawBarcode();
                EndDrawBarcode();
            }
            catch (ArgumentException ex)
            {
                ErrorMessage(ex);
            }
            // Restored so the next arrange draws again; the grid is measured whether drawing
            // succeeded or not.
            IsSymbolGenerated = true;
            GridBarcodeView.MeasureBarcodeGrid();
            View.ArrangeComplete();
        }

        /// <summary>
        /// Applies the background to the barcode grid.
        /// </summary>
        protected internal override void UpdateBackground()
        {
            if (this.BarcodeGrid == null)
            {
                return;
            }
            this.BarcodeGrid.Background = Background;
        }

        /// <summary>
        /// Applies the foreground to the bars.
        /// </summary>
        protected internal override void UpdateForeground()
        {
            // The bars are drawn through FiguresPath, so nothing is applied until both the grid
            // and its path exist. Fill and stroke use the same brush, so the outlines match the
            // bars.
            if (this.BarcodeGrid == null || this.BarcodeGrid.FiguresPath == null)
            {
                return;
            }
            this.BarcodeGrid.FiguresPath.Fill = Foreground;
            this.BarcodeGrid.FiguresPath.Stroke = Foreground;
        }

        internal override void ExportVisualDataInternal(BarcodeVisualData barcodeVisualData)
        {
            base.ExportVisualDataInternal(barcodeVisualData);
            // The cast requires callers to pass a GridBarcodeVisualData, as ExportVisualData does.
            GridBarcodeVisualData gridVisualData = (GridBarcodeVisualData)barcodeVisualData;
            gridVisualData.FiguresPath = new PathVisualData("Figures", this.BarcodeGrid.FiguresPath);
            gridVisualData.FiguresPathRect = new PathVisualData(BarcodeGridName, GridBarcodeView.ExportFiguresPathRect());
        }

        #endregion //Overrides

        #region Object Model

        #region Properties

        #region Public

        #region BarsFillMode

        /// <summary>
        /// Gets or sets how the bars fill the available space.
        /// </summary>
        [WidgetDefaultString("fillSpace")]
        public BarsFillMode BarsFillMode
        {
            get { return (BarsFillMode)GetValue(BarsFillModeProperty); }
            set { SetValue(BarsFillModeProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="BarsFillMode"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BarsFillModeProperty = DependencyProperty.Register("BarsFillMode", typeof(BarsFillMode), typeof(XamGridBarcode), new PropertyMetadata(BarsFillMode.FillSpace, OnBarsFillModeChanged));

        /// <summary>
        /// Any change of fill mode schedules an arrange, where IsDimensionValid checks
        /// EnsureEqualSize against the pixel size of XDimension.
        /// </summary>
        private static void OnBarsFillModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamGridBarcode control = (XamGridBarcode)d;
            control.OnBarsFillModeChanged((BarsFillMode)e.OldValue, (BarsFillMode)e.NewValue);
        }

        private void OnBarsFillModeChanged(BarsFillMode oldValue, BarsFillMode newValue)
        {
            View.ScheduleArrange();
        }

        #endregion //BarsFillMode

        #region WidthToHeightRatio

        /// <summary>
        /// Gets or sets the ratio between the width and the height of the bars.
        /// </summary>
        [WidgetDefaultNumber(3.0)]
        public double WidthToHeightRatio
        {
            get { return (double)GetValue(WidthToHeightRatioProperty); }
            set { SetValue(WidthToHeightRatioProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="WidthToHeightRatio"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty WidthToHeightRatioProperty = DependencyProperty.Register("WidthToHeightRatio", typeof(double), typeof(XamGridBarcode), new PropertyMetadata(3.0, OnWidthToHeightRatioChanged));

        /// <summary>
        /// Internal so that derived metadata overrides can reuse the same callback.
        /// </summary>
        internal static void OnWidthToHeightRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamGridBarcode control = (XamGridBarcode)d;
            control.OnWidthToHeightRatioChanged((double)e.OldValue, (double)e.NewValue);
        }

        internal virtual void OnWidthToHeightRatioChanged(double oldValue, double newValue)
        {
            // A ratio of zero or less is reported and no arrange is scheduled. The dependency
            // property still holds the new value, and ValidateParameters returns false for it.
            if (newValue <= 0)
            {
                // Placeholders are filled by Replace using the current culture's number format, so
                // 0.001 can appear as 0,001.
                string msg = SR.GetString("InvalidPropertyValue").Replace("{0}", "WidthToHeightRatio").Replace("{1}", 0.001.ToString()).Replace("{2}", 1000.0.ToString());
                GridBarcodeView.ErrorMessage(msg);
                return;
            }
            View.ScheduleArrange();
        }

        #endregion //WidthToHeightRatio

        #region XDimension

        /// <summary>
        /// Gets or sets the width of the narrowest bar in millimeters.
        /// </summary>
        [WidgetDefaultNumber(0.25)]
        public double XDimension
        {
            get { return (double)GetValue(XDimensionProperty); }
            set { SetValue(XDimensionProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="XDimension"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty XDimensionProperty = DependencyProperty.Register("XDimension", typeof(double), typeof(XamGridBarcode), new PropertyMetadata(0.25, OnXDimensionChanged));

        internal static void OnXDimensionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamGridBarcode control = (XamGridBarcode)d;
            control.OnXDimensionChanged((double)e.OldValue, (double)e.NewValue);
        }

        internal virtual void OnXDimensionChanged(double oldValue, double newValue)
        {
            // Same bounds as ValidateParameters: 0.01 passes, while 0.009 or 100.5 is reported and
            // no arrange is scheduled.
            if (newValue < 0.01 || newValue > 100)
            {
                string msg = SR.GetString("InvalidPropertyValue").Replace("{0}", "XDimension").Replace("{1}", 0.01.ToString()).Replace("{2}", 100.0.ToString());
                GridBarcodeView.ErrorMessage(msg);
                return;
            }
            View.ScheduleArrange();
        }

        #endregion //XDimension

        #endregion //Public

        #region Private

        private bool IsSymbolGenerated
        {
            get { return _isSymbolGenerated; }
            set { _isSymbolGenerated = value; }
        }

        private BarcodeAlgorithm BarcodeAlgorithm { get; set; }

        #endregion //Private

        #region Internal

        /// <summary>
        /// ArrangeBarcode, OnStretchChanged, UpdateBackground and UpdateForeground check it for
        /// null before use.
        /// </summary>
        internal BarcodeGrid BarcodeGrid { get; set; }

        /// <summary>
        /// Set by subclasses from AddText's result, which is null when ShouldShowText returns
        /// false; CalculateDefaultSize checks for that.
        /// </summary>
        internal TextBlock TextBlock { get; set; }

        internal XamGridBarcodeView GridBarcodeView { get; set; }

        #endregion //Internal

        #region Protected

        /// <summary>
        /// Gets or sets the number of modules in the left quiet zone.
        /// </summary>
        protected int LeftQuietZoneWidth
        {
            get { return _leftQuietZoneWidth; }
            set { _leftQuietZoneWidth = value; }
        }

        /// <summary>
        /// Gets or sets the number of modules in the right quiet zone.
        /// </summary>
        protected int RightQuietZoneWidth
        {
            get { return _rightQuietZoneWidth; }
            set { _rightQuietZoneWidth = value; }
        }

        #endregion //Protected

        #endregion //Properties

        #region Methods

        #region Public

        /// <summary>
        /// Exports the visual data of the barcode, scaled by the viewport, as a serialized string.
        /// </summary>
        /// <returns></returns>
        public string ExportSerializedVisualData()
        {
            // The viewport scaling is applied to the newly exported data just before it is
            // serialised.
            GridBarcodeVisualData visualData = ExportVisualData();
            visualData.ScaleByViewport();
            return visualData.Serialize();
        }

        /// <summary>
        /// Exports the visual data of the barcode.
        /// </summary>
        /// <returns></returns>
        [JAVASuppressWidgetMember]
        public GridBarcodeVisualData ExportVisualData()
        {
            GridBarcodeVisualData visualData = new GridBarcodeVisualData();
            ExportVisualDataInternal(visualData);
            return visualData;
        }

        #endregion //Public

        #region Private

        private void EndDrawBarcode()
        {
            // No measure is invalidated before the control has a nonzero actual width and height.
            if (this.ActualWidth == 0 || this.ActualHeight == 0)
            {
                return;
            }
            this.InvalidateMeasure();
        }

        private bool IsDimensionValid()
        {
            // Whole pixels per module are required only for EnsureEqualSize with Stretch.None. For
            // example, an XDimension giving 0.8 pixels fails in that case, while FillSpace or any
            // stretching passes.
            return this.BarsFillMode != BarsFillMode.EnsureEqualSize || Stretch != Stretch.None || MeasureHelper.GetXPixels(XDimension) >= 1;
        }

        #endregion //Private

        #region Internal

        internal void ClearBarcodeGrid()
        {
            if (this.BarcodeGrid != null)
            {
                this.BarcodeGrid.Clear();
            }
        }

        #endregion //Internal

        #region Protected

        /// <summary>
        /// Prepares the grid before drawing.
        /// </summary>
        protected virtual void BeginDrawBarcode()
        {
            // Each draw starts from an empty grid, so columns and modules do not pile up across
            // arranges.
            ClearBarcodeGrid();
        }

        /// <summary>
        /// Draws the barcode.
        /// </summary>
        protected virtual void DrawBarcode()
        {
        }

        /// <summary>
        /// Calculates the default size of the barcode.
        /// </summary>
        /// <param name="aspectRatio">The aspect ratio.</param>
        /// <returns></returns>
        protected internal virtual Size CalculateDefaultSize(double aspectRatio)
        {
            // Invalid symbols fall back to 150 by 100, replaced by any explicit Width or Height.
            double width = 150;
            double height = 100;
            if (!IsValid)
            {
                if (!double.IsNaN(this.Width))
                {
                    width = this.Width;
                }
                if (!double.IsNaN(this.Height))
                {
                    height = this.Height;
                }
                return new Size(width, height);
            }

            // Each column is one module of XDimension, so 120 columns at 2 pixels give 240 wide.
            // The bar height is the ratio times the vertical pixels of one module, e.g. 30 × 2 =
            // 60.
            width = this.BarcodeGrid.ColumnsDefinition.Count * MeasureHelper.GetXPixels(XDimension);
            height = WidthToHeightRatio * MeasureHelper.GetYPixels(XDimension);
            if (TextBlock != null && TextBlock.Visibility == Visibility.Visible)
            {
                Size labelSize = View.GetLabelSize(TextBlock);
                // A label wider than the bars sets the width, and the height is recomputed from
                // aspectRatio before the label height is added. Bars of 240×60 with a 300×20 label
                // and ratio 4 give 300×95; a label of 200×20 gives 240×80.
                if (labelSize.Width > width)
                {
                    width = labelSize.Width;
                    height = width / aspectRatio;
                }
                height += labelSize.Height;
            }
            // Subtracting 0.5 before Math.Round drops the fraction, so 240.7 becomes 240; exact
            // midpoints round to the even neighbour.
            width = Math.Round(width - 0.5);
            height = Math.Round(height - 0.5);
            return new Size(width, height);
        }

        /// <summary>
        /// Calculates the aspect ratio of the barcode.
        /// </summary>
        /// <returns></returns>
        protected internal virtual double CalculateAspectRatio()
        {
            // Invalid symbols use 2; otherwise the result is columns divided by the ratio, e.g.
            // 120 columns and a ratio of 30 give 4.
            if (!IsValid)
            {
                return 2;
            }
            double columns = this.BarcodeGrid.ColumnsDefinition.Count;
            double ratio = WidthToHeightRatio;
            return columns / ratio;
        }

        /// <summary>
        /// Returns whether the text should be added to the barcode.
        /// </summary>
        /// <returns></returns>
        protected virtual bool ShouldShowText()
        {
            // An override returning false makes AddText skip the label and return null.
            return true;
        }

        /// <summary>
        /// Adds a text block to the barcode grid.
        /// </summary>
        protected TextBlock AddText(string text, int startColumn, int columnSpan, int startRow, int rowSpan)
        {
            if (!ShouldShowText())
            {
                return null;
            }
            TextBlock textBlock = new TextBlock
            {
                Text = text,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            // The label's cell range is recorded in TextPositions in the same row, column,
            // rowSpan, colSpan order that Module uses for bars.
            this.BarcodeGrid.TextPositions.Add(new Module(startRow, startColumn, rowSpan, columnSpan));
            // The path is resolved by name on the concrete control at run time, so a subclass
            // needs a ShowText property for the label to hide when it is false.
            Binding binding = new Binding
            {
                Source = this,
                Path = new PropertyPath("ShowText"),
                Mode = BindingMode.OneWay,
                Converter = new BoolToVisibilityConverter()
            };
            textBlock.SetBinding(UIElement.VisibilityProperty, binding);
            this.BarcodeGrid.Children.Add(textBlock);
            return textBlock;
        }

        /// <summary>
        /// Adds the columns for the given bars.
        /// </summary>
        protected void AddBarsColumns(byte[] bars)
        {
            if (bars == null)
            {
                return;
            }
            // Each byte is a bar or space width in modules and adds that many columns; a zero ends
            // the pattern, so {2,1,3,0,0} adds 6 columns.
            foreach (byte bar in bars)
            {
                if (bar == 0)
                {
                    return;
                }
                AddColumns(bar);
            }
        }

        /// <summary>
        /// Adds the given number of columns.
        /// </summary>
        protected void AddColumns(double number)
        {
            // The counter is compared with a double, so a fractional count rounds up: 1.5 adds 2
            // columns. Each column is one star, so all modules share the width equally.
            for (int i = 0; i < number; i++)
            {
                ColumnDefinition column = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
                this.BarcodeGrid.ColumnsDefinition.Add(column);
            }
        }

        /// <summary>
        /// Adds a row with the given height.
        /// </summary>
        protected void AddRow(double height, GridUnitType type)
        {
            this.BarcodeGrid.RowsDefinition.Add(new RowDefinition { Height = new GridLength(height, type) });
        }

        /// <summary>
        /// Fills the cells of the given bars, alternating printed and empty bars.
        /// </summary>
        protected void FillBars(byte[] bars, bool isFirstBarPrinted, int startRow, int rowSpan, int startColumn)
        {
            if (bars == null)
            {
                return;
            }
            foreach (byte bar in bars)
            {
                if (this.BarcodeGrid.ColumnsDefinition.Count + bar <= startColumn)
                {
                    break;
                }
                if (this.BarcodeGrid.RowsDefinition.Count + bar <= startRow)
                {
                    return;
                }
                // Bars alternate between printed and space, each spanning its width from
                // startColumn. Starting printed, {2,1,3} at column 10 marks columns 10-11 and
                // 13-15 and leaves 12 empty.
                FillCell(startColumn, bar, startRow, rowSpan, isFirstBarPrinted);
                startColumn += bar;
                isFirstBarPrinted = !isFirstBarPrinted;
            }
        }

        /// <summary>
        /// Fills a cell when the bar is printed.
        /// </summary>
        protected void FillCell(int columnNumber, int colSpan, int rowNumber, int rowSpan, bool isBarPrinted)
        {
            // Spaces add nothing: their columns stay empty and show the background, and only
            // printed bars become Module entries.
            if (isBarPrinted)
            {
                Module module = new Module(rowNumber, columnNumber, rowSpan, colSpan);
                this.BarcodeGrid.Modules.Add(module);
            }
        }

        /// <summary>
        /// Adds a horizontal quiet zone of the given number of modules.
        /// </summary>
        protected void AddHorizontalQuietZone(int modulesNumber)
        {
            // Quiet zones are empty star columns, one per module.
            for (int i = 0; i < modulesNumber; i++)
            {
                AddColumns(1);
            }
        }

        /// <summary>
        /// Adds a vertical quiet zone of the given number of modules.
        /// </summary>
        protected void AddVerticalQuietZone(int modulesNumber)
        {
            for (int i = 0; i < modulesNumber; i++)
            {
                // Each vertical quiet zone row is a star row of weight 1, sharing height with any
                // other star rows such as the bar row.
                AddRow(1, GridUnitType.Star);
            }
        }

        #endregion //Protected

        #endregion //Methods

        #endregion //Object Model
    }
}
