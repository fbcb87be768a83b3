/*
 * Lays out a barcode as a WPF panel. The measure pass turns the star-sized row and column
 * definitions into whole-pixel heights and widths that suit the available size and the barcode's
 * stretch and fill modes. The arrange pass then draws every module as a rectangle inside one Path
 * and places the label TextBlocks. Measure has to run before arrange, because arrange reads the
 * pixel lists, the bar offset and the text-longer flag that measure stores. Rows that are not
 * star-sized share the label's height, and in equal-size mode measure also checks the fit and
 * reports problems through the owning barcode.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Represents the grid where the unit of barcode will be drawed.
    /// </summary>
    public class BarcodeGrid : Panel
    {
        #region Const
        /// <summary>
        /// Sentinel that GetWidth, GetHeight and the column and row sums return when no value can
        /// be computed; callers test for it and swap in a fallback.
        /// </summary>
        private const int InvalidValue = -1;

        #endregion // Const End

        #region Properties

        /// <summary>
        /// Gets the geometry of the rectangles representing the bars.
        /// </summary>
        internal Path FiguresPath { get; set; }

        /// <summary>
        /// Gets a collection of all the modules and the coordinates.
        /// </summary>
        internal List<Module> Modules { get; set; }

        /// <summary>
        /// Gets a collection of all the drawn text blocks.
        /// </summary>
        internal List<Module> TextPositions { get; set; } 
        #endregion // Properties End

        #region Private Members
        /// <summary>
        /// Shift applied to every bar rectangle. CorrectControlSize sets it during measure, so
        /// arrange depends on the last measure having run.
        /// </summary>
        private System.Windows.Point barsOffset;
        /// <summary>
        /// Set by CorrectControlSize when the label is wider than the bars and the control width
        /// was widened to the label; ArrangeTextBlock reads it to move labels.
        /// </summary>
        private bool isTextLonger;
        /// <summary>
        /// Measured size of the label; if the panel holds several TextBlocks, the last one measured
        /// wins.
        /// </summary>
        private Size _textSize;
        /// <summary>
        /// Pixel height of each row, recomputed whole by SaveRowHeights; null until the first
        /// measure, which GetTopOffset and GetHeight treat as zero.
        /// </summary>
        private List<double> _rowPixelHeights;
        private List<double> _columnPixelWidths;
        /// <summary>
        /// Count of rows that are not star-sized, as found by the last SaveRowHeights that had star
        /// rows; CheckDoesFit uses it as the minimum height in pixels.
        /// </summary>
        private int _autoRowsNumber;
        private XamGridBarcode _barcode;
        private Collection<ColumnDefinition> _columnsDefinition;
        private Collection<RowDefinition> _rowsDefinition; 
        #endregion // Private Members

        #region ctor
        /// <summary>
        /// BarcodeGrid constructor.
        /// </summary>
        public BarcodeGrid()
        {
            RowsDefinition = new Collection<RowDefinition>();
            ColumnsDefinition = new Collection<ColumnDefinition>();
            Modules = new List<Module>();
            // Starts at zero so a measure before any label exists reserves no text height.
            TextSize = new Size(0, 0);
            TextPositions = new List<Module>();

            // The bars go into a single Path on a Canvas, so every module becomes one geometry
            // rather than one element; a zero stroke keeps each rectangle exactly its computed
            // size.
            FiguresPath = new Path();
            FiguresPath.StrokeThickness = 0;
            var canvas = new Canvas();
            canvas.Children.Add(FiguresPath);

            Children.Add(canvas);
            // Rounds the rendered bar edges to device pixels so adjacent modules do not blur into
            // each other.
            SnapsToDevicePixels = true;
        } 
        #endregion

        #region Properties
        private Size TextSize
        {
            get { return _textSize; }
            set { _textSize = value; }
        }

        private List<double> RowPixelHeights
        {
            get { return _rowPixelHeights; }
            set { _rowPixelHeights = value; }
        }

        private List<double> ColumnPixelWidths
        {
            get { return _columnPixelWidths; }
            set { _columnPixelWidths = value; }
        }

        internal int AutoRowsNumber
        {
            get { return _autoRowsNumber; }
            set { _autoRowsNumber = value; }
        }

        internal XamGridBarcode Barcode
        {
            get { return _barcode; }
            set { _barcode = value; }
        }

        /// <summary>
        /// Gets a definition of columns structure.
        /// </summary>
        public Collection<ColumnDefinition> ColumnsDefinition
        {
            get { return _columnsDefinition; }
            private set { _columnsDefinition = value; }
        }

        /// <summary>
        /// Gets a definition of rows structure.
        /// </summary>
        public Collection<RowDefinition> RowsDefinition
        {
            get { return _rowsDefinition; }
            private set { _rowsDefinition = value; }
        }

        #endregion

        #region Override

        /// <summary>
        /// Always recomputes the layout first, so the pixel lists and offsets are refreshed even
        /// for an invalid barcode; only a valid barcode reports the computed size, otherwise the
        /// base Panel measurement is returned.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            var controlSize = MeasureBarcodeGrid(availableSize);
            if (Barcode != null && Barcode.IsValid)
            {
                return controlSize;
            }

            return base.MeasureOverride(availableSize);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return ArrangeBarcodeGrid(finalSize);
        }

        #endregion

        /// <summary>
        /// Builds all bar geometry and positions the labels from the state that measure left
        /// behind; without a barcode it just accepts the offered size.
        /// </summary>
        internal Size ArrangeBarcodeGrid(Size finalSize)
        {
            if (Barcode == null)
            {
                return finalSize;
            }

            // A zero width or height acts as a hide signal: no bars are built and labels are
            // arranged with zero width.
            var controlSizeIsEmpty = finalSize.Width == 0 || finalSize.Height == 0;

            var barsGeometry = new GeometryGroup();

            if (Barcode.IsValid && !controlSizeIsEmpty)
            {
                foreach (var module in Modules)
                {
                    barsGeometry.Children.Add(GetBarGeomertry(module));
                }
            }

            TextBlock text;

            // The i-th TextBlock child is paired with the i-th entry in TextPositions, so the two
            // must stay in the same order and TextPositions needs an entry for every TextBlock.
            int i = 0;
            foreach (var child in Children)
            {
                text = child as TextBlock;
                if (text != null)
                {
                    ArrangeTextBlock(text, finalSize, controlSizeIsEmpty, TextPositions[i]);
                    i++;
                }
            }


            // Replacing Data on every arrange discards the geometry from the previous pass instead
            // of piling it up.
            FiguresPath.Data = barsGeometry;
            FiguresPath.Arrange(new Rect(0, 0, finalSize.Width, finalSize.Height));

            Rect rect;
            // Clipping to the arranged bounds keeps bars that sit past the edge, for example after
            // a negative offset or a clamped size, from painting outside the panel.
            if (Barcode.IsValid)
            {
                rect = new Rect(0, 0, finalSize.Width, finalSize.Height);
                this.Clip = new RectangleGeometry { Rect = rect };
            }
            else
            {
                this.Clip = null;
            }


            return finalSize;
        }

        /// <summary>
        /// Measures the labels first, because CorrectAspectRatio, SaveRowHeights and
        /// CorrectControlSize all subtract or compare against TextSize.
        /// </summary>
        internal Size MeasureBarcodeGrid(Size availableSize)
        {
            TextBlock text;
            foreach (var child in Children)
            {
                text = child as TextBlock;
                if (text != null)
                {
                    TextSize = Barcode.View.GetLabelSize(text);
                }
            }
            
            if (Barcode != null)
            {
                // GetControlSize computes the pixel rows and columns as a side effect;
                // CorrectControlSize then sets barsOffset and clamps the result to the available
                // size.
                var controlSize = CorrectControlSize(GetControlSize(availableSize), availableSize);

                if (Barcode.BarsFillMode == BarsFillMode.EnsureEqualSize)
                {
                    // The outcome reaches the barcode through ErrorMessage or ClearWarnings; the
                    // returned bool plays no part in the size chosen here.
                    AreEnsureEqualSizeValidSettings(availableSize);
                }

                if (Barcode.IsValid)
                {
                    return controlSize;
                }

                return availableSize;
            }

            return availableSize;
        }



        /// <summary>
        /// Clears the current geometry of the barcode allowing the use of the instance of the barcode grid for other barcodes.
        /// </summary>
        public void Clear()
        {
            // Empties the definitions and modules and removes the labels, then invalidates measure
            // so the next layout pass starts from nothing.
            RowsDefinition.Clear();
            ColumnsDefinition.Clear();
            Modules.Clear();
            ClearTextBlock();
            FiguresPath.Data = null;
            InvalidateMeasure();
        }

        private void ClearTextBlock()
        {
            // Children are copied into a list first, because removing items while enumerating the
            // same collection would break the enumeration.
            var list = new List<TextBlock>();

            TextBlock textBlock;

            foreach (var graphic in Children)
            {
                textBlock = graphic as TextBlock;
                list.Add(textBlock);
            }

            foreach (var label in list)
            {
                Children.Remove(label);
            }

            TextPositions.Clear();

        }

        /// <summary>
        /// Checks whether bars of equal pixel size fit. Zero row or column sums and sizes that are
        /// too small are reported as ArgumentExceptions through the barcode only while it is still
        /// valid, which keeps the same error from being reported again. An invalid barcode that now
        /// fits has its warnings cleared and is measured again.
        /// </summary>
        private bool AreEnsureEqualSizeValidSettings(Size finalSize)
        {
            // With no stretching the default size is used, so there is nothing to check.
            if (Barcode.Stretch == Stretch.None) return true;

            var sumSize = GetSumSize();

            if (sumSize.Height == 0 || sumSize.Width == 0)
            {
                string message;
                if (sumSize.Height == 0 && Barcode.IsValid)
                {
                    // The resource text carries {0} and {1} placeholders, filled here with the row
                    // count and the offered height.
                    message = SR.GetString("InvalidHeight") 
                        .Replace("{0}", RowsDefinition.Count.ToString()).Replace("{1}", finalSize.Height.ToString());
                }
                else
                {
                    message = SR.GetString("InvalidWidth")
                        .Replace("{0}", ColumnsDefinition.Count.ToString()).Replace("{1}", finalSize.Width.ToString());
                }

                if (Barcode.IsValid)
                {
                    var exception = new System.ArgumentException(message);
                    Barcode.ErrorMessage(exception);

                    return false;
                }
            }
            
            bool barcodeDoesFit = CheckDoesFit(finalSize, sumSize);

            if (!barcodeDoesFit)
            {
                var message = SR.GetString("SmallSize").Replace("{0}",finalSize.Width.ToString()).Replace("{1}",finalSize.Height.ToString());
                if (Barcode.IsValid)
                {
                    var exception = new System.ArgumentException(message);
                    Barcode.ErrorMessage(exception);
                    
                    return false;
                }
            }

            if (Barcode.IsValid == false)
            {
                // The barcode was flagged earlier; once the size fits again, warnings are dropped
                // and a new measure is queued so it can recover.
                var shouldClear = CheckShouldClear(finalSize, sumSize);
                if (shouldClear)
                {
                    InvalidateMeasure();
                    Barcode.ClearWarnings();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fitting means at least one pixel per column across and at least one pixel per auto row
        /// down; empty sums always count as fitting.
        /// </summary>
        private bool CheckDoesFit(Size finalSize, Size controlSize)
        {
            if (controlSize.Width == 0 || controlSize.Height == 0) return true;

            var stretch = Barcode.Stretch;

            // Under UniformToFill one axis may overflow. When the offered width is no wider than
            // the bars, only the auto-row minimum on the height matters; otherwise a taller
            // offered height or one pixel per column is enough.
            if (stretch == Stretch.UniformToFill)
            {
                if (finalSize.Width <= controlSize.Width)
                {
                    return finalSize.Height >= AutoRowsNumber;
                }

                return finalSize.Height > controlSize.Height || finalSize.Width >= ColumnsDefinition.Count;
            }

            return (finalSize.Width >= ColumnsDefinition.Count) && (finalSize.Height >= AutoRowsNumber);
        }

        /// <summary>
        /// True when the bars have a real size and fit the offered space: in both dimensions
        /// normally, or in either one for UniformToFill, since that mode overflows the other axis.
        /// </summary>
        private bool CheckShouldClear(Size finalSize, Size controlSize)
        {
            var height = controlSize.Height;
            var width = controlSize.Width;

            var valid = height > 0 && width > 0;
            if (Barcode.Stretch == Stretch.UniformToFill)
            {
                return valid && (width <= finalSize.Width || height <= finalSize.Height);
            }

            return valid && (width <= finalSize.Width && height <= finalSize.Height);
        }

        /// <summary>
        /// Turns a module's row and column span into a rectangle in pixels, shifted by barsOffset.
        /// A span past the last row or column gets InvalidValue from GetHeight or GetWidth.
        /// </summary>
        private Geometry GetBarGeomertry(Module module)
        {
            var top = barsOffset.Y + GetTopOffset(module.Row);
            var left = barsOffset.X + GetLeftOffset(module.Column);
            var width = GetWidth(module.Column, module.ColSpan);
            var height = GetHeight(module.Row, module.RowSpan);
            var rect = new Rect(left, top, width, height);

            return new RectangleGeometry { Rect = rect};
        }

        /// <summary>
        /// Positions one label from its row and column entry. The barcode's offset for the offered
        /// size is added to the cell position, and the label is always TextSize.Height tall.
        /// </summary>
        private void ArrangeTextBlock(TextBlock text, Size finalSize, bool shouldHide, Module textPosition)
        {
            var controlSize = GetSumSize();
            var calculatedOffsets = Barcode.CalculateOffset(finalSize, controlSize);

            if (isTextLonger)
            {
                // When the control was widened to the label, the bars were pushed right by
                // barsOffset.X; subtracting it places the label's left edge that far left of its
                // first column instead.
                calculatedOffsets.X -= barsOffset.X;
            }

            var row = textPosition.Row;
            var column = textPosition.Column;
            var span = textPosition.ColSpan;

            var top = GetTopOffset(row) + calculatedOffsets.Y;
            var left = GetLeftOffset(column) + calculatedOffsets.X;

            var width = shouldHide ? 0 : GetWidth(column, span);

            // A label spanning every column is widened to its measured text width, so the text is
            // not cut when it is longer than the bars.
            if (span == ColumnsDefinition.Count)
            {
                if (width < TextSize.Width && Barcode.IsValid)
                {
                    width = TextSize.Width;
                }
            }

            // A span that runs past the defined columns gives InvalidValue; the label then takes
            // the full bar width.
            if (width == InvalidValue)
            {
                width = controlSize.Width;
            }

            var labelHeight = TextSize.Height;

            text.Arrange(new Rect(left, top, width, labelHeight));

        }

        /// <summary>
        /// Adds up the pixel widths of all columns before the given one, e.g. widths 2, 3, 2 and
        /// column 2 give 5. The result is zero before widths exist or while RowsDefinition is
        /// empty.
        /// </summary>
        private double GetLeftOffset(int columnNumber)
        {
            double left = 0;

            if (ColumnPixelWidths == null) return left;
            if (RowsDefinition.Count > 0)
            {
                for (var i = 0; i < columnNumber; i++)
                {
                    left += ColumnPixelWidths[i];
                }
            }

            return left;
        }

        /// <summary>
        /// Adds up the pixel heights of all rows above the given one. The result is zero before
        /// heights exist or while ColumnsDefinition is empty.
        /// </summary>
        private double GetTopOffset(int rowNumber)
        {
            double top = 0;

            if (RowPixelHeights == null) return top;
            if (ColumnsDefinition.Count > 0)
            {
                for (var i = 0; i < rowNumber; i++)
                {
                    top += RowPixelHeights[i];
                }
            }

            return top;
        }

        /// <summary>
        /// Chooses barsOffset and clamps the computed size to the available size. Bars narrower
        /// than the label, but fitting, are widened to the label's width and offset horizontally
        /// only. Bars larger than the space are offset only on the axis that overflows.
        /// </summary>
        private Size CorrectControlSize(Size controlSize, Size availableSize)
        {
            isTextLonger = false;

            if (controlSize.Width < TextSize.Width && controlSize.Width <= availableSize.Width && controlSize.Width != 0)
            {
                barsOffset = Barcode.CalculateOffset(TextSize, controlSize);
                barsOffset.Y = 0;

                controlSize.Width = TextSize.Width;

                isTextLonger = true;

            }
            else if (controlSize.Width > availableSize.Width || controlSize.Height > availableSize.Height)
            {
                barsOffset = Barcode.CalculateOffset(availableSize, controlSize);

                // Example: bars 300×100 in 200×150 keep the X offset but lose the Y offset, and
                // the width is then clamped to 200.
                if (controlSize.Width <= availableSize.Width)
                {
                    barsOffset.X = 0;
                }

                if (controlSize.Height <= availableSize.Height)
                {
                    barsOffset.Y = 0;
                }
            }
            else
            {
                barsOffset = new Point();
            }

            if (controlSize.Width > availableSize.Width)
            {
                controlSize.Width = availableSize.Width;
            }

            if (controlSize.Height > availableSize.Height)
            {
                controlSize.Height = availableSize.Height;
            }

            return controlSize;
        }
         
        internal Size GetControlSize(Size availableSize)
        {
            // Fits the available size to the barcode's aspect ratio first, then splits that size
            // into pixel rows and columns.
            var finalSize = CorrectAspectRatio(availableSize);
            var finalControlSize = CalculateSize(finalSize);

            return finalControlSize;
        }

        /// <summary>
        /// Picks the barcode's outer size from the stretch mode. The label height is taken off
        /// before applying the aspect ratio and added back afterwards, and the result is rounded
        /// half up to whole pixels. Zero sizes pass through unchanged.
        /// </summary>
        private Size CorrectAspectRatio(Size size)
        {
            if (size.Width == 0 || size.Height == 0)
            {
                return size;
            }

            var aspectRatio = Barcode.CalculateAspectRatio();

            var height = size.Height;
            var shouldCalculateTextSize = false;

            if (Barcode.TextBlock != null && Barcode.TextBlock.Visibility == Visibility.Visible)
            {
                // Infinite or too-small heights keep the label height, so no text room is taken
                // off and none is added back.
                if (height > TextSize.Height && !double.IsInfinity(height))
                {
                    height -= TextSize.Height;
                    shouldCalculateTextSize = true;
                }
            }

            double calculatedWidth;
            double calculatedHeight;

            switch (Barcode.Stretch)
            {
                // Fill uses the offered size as it is, with infinite sides replaced by the minimum
                // size, and skips the label adjustment and the rounding.
                case Stretch.Fill:
                    {
                        if (double.IsInfinity(size.Width))
                        {
                            size.Width = Barcode.MinWidth;
                        }

                        if (double.IsInfinity(size.Height))
                        {
                            size.Height = Barcode.MinHeight;
                        }

                        return new Size(size.Width, size.Height); 
                    }
                case Stretch.None:
                   return Barcode.CalculateDefaultSize(aspectRatio);

                default:
                    // UniformToFill keeps the side that makes the bars larger and may overflow the
                    // other. Example: 200×150, label 20, ratio 2 gives height 130; 260 > 200, so
                    // the result is 260×130 and 260×150 with the label.
                    if (Barcode.Stretch == Stretch.UniformToFill)
                    {
                        if (height * aspectRatio > size.Width)
                        {
                            if (double.IsInfinity(height))
                            {
                                height = Barcode.MinHeight;
                            }

                            calculatedHeight = height;
                            calculatedWidth = aspectRatio * calculatedHeight;
                        }
                        else
                        {
                            if (double.IsInfinity(size.Width))
                            {
                                size.Width = Barcode.MinWidth;
                            }

                            calculatedWidth = size.Width;
                            calculatedHeight = calculatedWidth / aspectRatio;
                        }
                    }
                    else
                    {
                        // The remaining modes keep the bars inside the space. With the same
                        // 200×150, label 20 and ratio 2, the width stays 200, the height becomes
                        // 100 and then 120 with the label.
                        if (height * aspectRatio > size.Width)
                        {
                            if (double.IsInfinity(size.Width))
                            {
                                size.Width = Barcode.MinWidth;
                            }

                            calculatedWidth = size.Width;
                            calculatedHeight = calculatedWidth / aspectRatio;
                        }
                        else
                        {
                            if (double.IsInfinity(height))
                            {
                                height = Barcode.MinHeight;
                            }

                            calculatedHeight = height;
                            calculatedWidth = aspectRatio * calculatedHeight;
                        }
                    }

                    break;
            }

            if (shouldCalculateTextSize)
            {
                calculatedHeight += TextSize.Height;
            }

            // Floor of value plus 0.5 rounds halves up, e.g. 99.5 becomes 100.
            calculatedWidth = System.Math.Floor(calculatedWidth + 0.5);
            calculatedHeight = System.Math.Floor(calculatedHeight + 0.5);

            return new Size(calculatedWidth, calculatedHeight);
        }

        /// <summary>
        /// Both helpers store the row and column pixel lists as a side effect, so this call has to
        /// come before any geometry is built.
        /// </summary>
        private Size CalculateSize(Size finalSize)
        {
            if (finalSize.Width == 0 || finalSize.Height == 0)
            {
                return finalSize;
            }

            var height = CalculateHeight(finalSize.Height);
            var width = CalculateWidth(finalSize.Width);

            return new Size(width, height);
        }

        /// <summary>
        /// Total pixel size of all rows and columns, with "not computed yet" reported as zero.
        /// </summary>
        internal Size GetSumSize()
        {
            var width = GetSumOfColumnsWidth();
            width = (width == InvalidValue) ? 0 : width;

            var height = GetSumOfRowsHeight();
            height = (height == InvalidValue) ? 0 : height;

            return new Size(width, height);
        }

        internal double GetSumOfColumnsWidth()
        {
            if (ColumnPixelWidths == null) return InvalidValue;
            return ColumnPixelWidths.Sum();
        }

        internal double GetSumOfRowsHeight()
        {
            if (RowPixelHeights == null) return InvalidValue;
            return RowPixelHeights.Sum();
        }

        /// <summary>
        /// Rounding, or a label taller than the space, can make the row sum exceed totalHeight.
        /// Each retry asks for one more pixel less (total−1, total−2, …) until the rows fit; if the
        /// target reaches zero, the oversized sum is returned.
        /// </summary>
        private double CalculateHeight(double totalHeight)
        {
            if (totalHeight == 0) return totalHeight;

            var rowStarsNumber = GetRowsStarsNumber(RowsDefinition);
            SaveRowHeights(totalHeight, rowStarsNumber);
            double sumHeight;

            var sz = 1;
            do
            {
                var sub = sz;
                sumHeight = GetSumOfRowsHeight();

                // No star rows leave an empty list with a zero sum, so there is nothing to shrink.
                if (sumHeight <= 0) break;

                if (sumHeight > totalHeight)
                {
                    var valueToSubtract = totalHeight - sub;
                    if (valueToSubtract <= 0) break;

                    SaveRowHeights(valueToSubtract, rowStarsNumber);
                    sz++;
                }

            } while (sumHeight > totalHeight);

            return sumHeight;
        }

        /// <summary>
        /// Replaces RowPixelHeights. Star rows share the height left after the label: FillSpace
        /// uses cumulative rounding, any other mode floors each row to an equal size. Non-star rows
        /// split the label height evenly.
        /// </summary>
        private void SaveRowHeights(double totalHeight, double rowStarsNumber)
        {
            RowPixelHeights = new List<double>();

            if (rowStarsNumber == 0) return;

            // Label height is held back here because the auto rows receive it below.
            totalHeight -= TextSize.Height;

            if (totalHeight < 0)
            {
                totalHeight = 0;
            }

            AutoRowsNumber = 0;
            var height = totalHeight / rowStarsNumber;

            double remainedHeight = 0;
            double currentHeight = 0;

            List<int> autoRowsList = new List<int>();

            int i;
            RowDefinition row;

            for (i = 0; i < RowsDefinition.Count; i++)
            {
                row = RowsDefinition[i];
                if (row.Height.IsStar)
                {
                    var fillMode = Barcode.BarsFillMode;
                    if (fillMode == BarsFillMode.FillSpace)
                    {
                        // Rounding the running total and taking the difference spreads the
                        // remainder. Example: 2.5 px per star with three 1-star rows gives totals
                        // 2, 5, 8 (round-to-even), so the rows are 2, 3, 3 and add up to the
                        // rounded total.
                        currentHeight += row.Height.Value;
                        var calculatedHeight = System.Math.Round(height*currentHeight);

                        var calculatedValue = calculatedHeight - remainedHeight;
                        remainedHeight = calculatedHeight;

                        RowPixelHeights.Add(calculatedValue);
                    }
                    else
                    {
                        // Flooring gives every 1-star row the same height; the leftover fraction
                        // stays unused.
                        RowPixelHeights.Add(System.Math.Floor(height * row.Height.Value));
                    }
                }
                else
                {
                    AutoRowsNumber++;
                    autoRowsList.Add(i);
                    // A placeholder keeps the row indexes aligned until the auto heights are
                    // filled in after the loop.
                    RowPixelHeights.Add(0);
                }
            }

            for (i = 0; i < AutoRowsNumber; i++)
            {
                RowPixelHeights[autoRowsList[i]] = TextSize.Height / AutoRowsNumber;
            }
        }

        /// <summary>
        /// In equal-size mode the width is first cut down to a multiple of the column count, so
        /// every column can get the same whole number of pixels.
        /// </summary>
        private double CalculateWidth(double totalWidth)
        {
            if (totalWidth == 0) return totalWidth;

            var columnStarsNumber = GetColumnsStarsNumber(ColumnsDefinition);

            var calculatedWidth = totalWidth;
            if (Barcode.BarsFillMode == BarsFillMode.EnsureEqualSize && columnStarsNumber > 0)
            {
                calculatedWidth = GetMaxWidthForColumns(totalWidth);
            }
            SaveColumnsWidths(calculatedWidth, columnStarsNumber);

            return calculatedWidth;
        }

        /// <summary>
        /// Example: 203 px across 10 columns leaves a remainder of 3, which gives 200, i.e. 20 px
        /// per column.
        /// </summary>
        private double GetMaxWidthForColumns(double totalWidth)
        {
            var remainder = totalWidth % ColumnsDefinition.Count;
            var modyfiedTotalWidth = totalWidth - remainder;

            return modyfiedTotalWidth;
        }

        /// <summary>
        /// Replaces ColumnPixelWidths. FillSpace uses cumulative rounding so the total matches;
        /// other modes round each column on its own; non-star columns get zero width.
        /// </summary>
        private void SaveColumnsWidths(double totalWidth, double columnStarsNumber)
        {
            ColumnPixelWidths = new List<double>();

            if (columnStarsNumber == 0) return;

            double remainedWidth = 0;
            double currentWidth = 0;
            double width = totalWidth / columnStarsNumber;


            foreach (var column in ColumnsDefinition)
            {
                double calculatedWidth = 0;
                if (column.Width.IsStar)
                {
                    switch (Barcode.BarsFillMode)
                    {
                        case BarsFillMode.FillSpace:

                            currentWidth += column.Width.Value;

                            var roundedWidth = System.Math.Round(width * currentWidth);

                            calculatedWidth = roundedWidth - remainedWidth;
                            remainedWidth = roundedWidth;
                            break;

                        default:
                            calculatedWidth = System.Math.Round(width * column.Width.Value);
                            break;
                    }
                }

                ColumnPixelWidths.Add(calculatedWidth);
            }
        }

        /// <summary>
        /// Sums the pixel heights the module spans; InvalidValue when the span runs past the
        /// defined rows.
        /// </summary>
        private double GetHeight(int row, int rowSpan)
        {
            if (RowPixelHeights == null) return 0;
            if (RowsDefinition.Count > 0 && row + rowSpan <= RowsDefinition.Count)
            {
                double height = 0;
                for (var i = 0; i < rowSpan; i++)
                {
                    height += RowPixelHeights[row+i];
                }

                return height;

            }

            return InvalidValue;
        }

        /// <summary>
        /// Sums the pixel widths the module spans; InvalidValue when the span runs past the defined
        /// columns.
        /// </summary>
        private double GetWidth(int column, int colSpan)
        {
            if (ColumnPixelWidths == null) return 0;
            if (ColumnsDefinition.Count > 0 && column + colSpan <= ColumnsDefinition.Count)
            {
                double width = 0;
                for (var i = 0; i < colSpan; i++)
                {
                    width += ColumnPixelWidths[column+i];
                }

                return width;
            }

            return InvalidValue;
        }

        /// <summary>
        /// Total star weight of the rows, e.g. 1*, 2* and Auto give 3; Auto rows add nothing.
        /// </summary>
        static double GetRowsStarsNumber(Collection<RowDefinition> rowDefinitionCollection)
        {
            return rowDefinitionCollection.Where(rDef => rDef.Height.IsStar).Sum(rDef => rDef.Height.Value);
        }

        static double GetColumnsStarsNumber(Collection<ColumnDefinition> columnDefinitionCollection)
        {
            return columnDefinitionCollection.Where(cDef => cDef.Width.IsStar).Sum(cDef => cDef.Width.Value);
        }
    }
    
}
