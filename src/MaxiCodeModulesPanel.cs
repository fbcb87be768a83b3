/*
 * Draws a MaxiCode symbol from prepared modules. Measure turns the offered size and the barcode's
 * Stretch into LDimension, whose setter refreshes Dimensions, and asks for 32 module widths by 35
 * row steps. Arrange reads those Dimensions to turn each entry of Modules into a hexagon, with odd
 * rows shifted half a module, and adds six concentric circles near the grid's middle. Every figure
 * goes into one PathGeometry on FiguresPath, the single shape held in the Canvas the constructor
 * builds. Barcode and Modules must be assigned before layout.
 */
namespace Infragistics.Controls.Barcodes
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;

    /// <summary>
    /// Represents panel for showing prepared maxi code barcode modules.
    /// </summary>
    public class MaxiCodeModulesPanel : Panel
    {
        /// <summary>
        /// Inset, in layout units, applied to every hexagon vertex so each hexagon is drawn
        /// slightly smaller than its cell; the side vertices move vertically by half of it.
        /// </summary>
        private const double Padding = 0.5;
        private double _LDimension;
        private Dimensions _dimensions;

        /// <summary>
        /// Gets or sets barcode dimension in mm.
        /// </summary>
        internal double LDimension
        {
            get
            {
                return _LDimension;
            }
            set
            {
                // The value is handed to Dimensions.UpdateDimensions, and the ModuleX, ModuleY,
                // ModuleV, ModuleW and RDimensions read during layout come from that object, which
                // the constructor creates before any layout can set this.
                _LDimension = value;
                Dimensions.UpdateDimensions(value);
            }
        }

        /// <summary>
        /// Gets or sets barcode dimensions in mm.
        /// </summary>
        internal Dimensions Dimensions
        {
            get
            {
                return _dimensions;
            }
            set
            {
                _dimensions = value;
            }
        }

        /// <summary>
        /// Gets or sets reference to prepared maxi code barcode.
        /// </summary>
        internal XamMaxiCodeBarcode Barcode
        {
            // Only the panel reads the barcode; callers can assign it but cannot get it back.
            private get;
            set;
        }

        /// <summary>
        /// Initializes new instance of <see cref="MaxiCodeModulesPanel"/>.
        /// </summary>
        public MaxiCodeModulesPanel()
        {
            // With layout rounding off, fractional hexagon and circle coordinates are not snapped
            // to whole pixels.
            UseLayoutRounding = false;
            Dimensions = new Dimensions();

            Modules = new List<Module>();

            FiguresPath = new Path();
            FiguresPath.StrokeThickness = 0;

            Canvas chart = new Canvas();
            chart.Children.Add(FiguresPath);
            Children.Add(chart);
        }

        /// <summary>
        /// Gets or sets collection of prepared maxi code barcode modules.
        /// </summary>
        internal List<Module> Modules
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets path representing prepared modules.
        /// </summary>
        internal Path FiguresPath
        {
            get;
            set;
        }

        /// <summary>
        /// Measures panel children.
        /// </summary>
        /// <param name="availableSize">Size that is available for measuring children.</param>
        /// <returns>Desired size of panel.</returns>
        protected override System.Windows.Size MeasureOverride(Size availableSize)
        {
            // Without a barcode, LDimension stays as it was, so the desired size below comes from
            // whatever Dimensions last held.
            if (Barcode != null)
            {
                UpdateModulePanelLDimension(availableSize);
            }

            // Children get unlimited space; the panel's own size comes from Dimensions, not from
            // their requests.
            Size infinity = new Size(double.MaxValue, double.MaxValue);
            foreach (UIElement child in Children)
            {
                child.Measure(infinity);
            }

            // For example, ModuleX 10 and ModuleY 8.5 give a desired size of 320 by 297.5.
            double width = 32 * Dimensions.ModuleX;
            double height = 35 * Dimensions.ModuleY;

            return new Size(width, height);
        }

        /// <summary>
        /// Arranges path representing all prepared barcode modules.
        /// </summary>
        /// <param name="finalSize">Size that is available for arranging children.</param>
        /// <returns>Size that panel used for arranging.</returns>
        protected override System.Windows.Size ArrangeOverride(Size finalSize)
        {
            // Returning here, before FiguresPath.Data is assigned, leaves geometry from an earlier
            // arrange in place.
            if (Barcode == null)
            {
                return finalSize;
            }

            double moduleWidth = Dimensions.ModuleX;
            // Hexagons are ModuleV tall, while rows below are stepped by ModuleY, so height and
            // vertical pitch come from different values.
            double moduleHeight = Dimensions.ModuleV;

            double left = 1 * moduleWidth;
            double top = Dimensions.ModuleY;
            PathFigureCollection figures = new PathFigureCollection();
            // For an invalid barcode the collection stays empty, and assigning it below clears the
            // drawing.
            if (Barcode.IsValid)
            {
                int row, column;
                double x, y;

                foreach (Module module in Modules)
                {
                    row = module.Row;
                    column = module.Column;

                    x = left + column * moduleWidth;
                    // Odd rows are offset right by half a module: with left 10 and width 10,
                    // column 0 sits at x 10 in row 0 and at x 15 in row 1.
                    if (row % 2 != 0)
                    {
                        x += moduleWidth / 2;
                    }

                    y = top + row * Dimensions.ModuleY;

                    figures.Add(CreateModuleFigure(x, y, moduleWidth, moduleHeight));
                }

                // The circle centre lies row 16 plus half a module height down and 14 ModuleW plus
                // half a ModuleX across, from the same top-left offset as the modules.
                double centerY = 16 * Dimensions.ModuleY + 0.5 * Dimensions.ModuleV + top;
                double centerX = 14 * Dimensions.ModuleW + 0.5 * Dimensions.ModuleX + left;
                double centerRadius = Dimensions.RDimensions[5];
                // patternLeft is the left edge of the outermost circle; GetEllipsesFigures adds
                // the radius back to recover centerX.
                double patternLeft = centerX - centerRadius;
                var ellipsesFigures = GetEllipsesFigures(Dimensions, patternLeft, centerY);
                foreach (var ellipsesFigure in ellipsesFigures)
                {
                    figures.Add(ellipsesFigure);
                }
            }

            PathGeometry figuresPath = new PathGeometry { Figures = figures };
            FiguresPath.Data = figuresPath;
            FiguresPath.Arrange(new Rect(0, 0, finalSize.Width, finalSize.Height));

            return finalSize;
        }

        /// <summary>
        /// Builds a closed hexagon with its points at top and bottom middle, going clockwise down
        /// the right side and back up the left. Every vertex is pulled in by Padding. For left 0,
        /// width 10, height 12 the points are (5, 0.5), (9.5, 3.25), (9.5, 8.75), (5, 11.5), (0.5,
        /// 8.75), (0.5, 3.25).
        /// </summary>
        private static PathFigure CreateModuleFigure(double left, double top, double moduleWidth, double moduleHeight)
        {
            PathFigure moduleFigure = new PathFigure();
            moduleFigure.IsClosed = true;

            moduleFigure.StartPoint = new Point(left + moduleWidth / 2, top + Padding);

            LineSegment toRightTop = new LineSegment();
            toRightTop.Point = new Point(left + moduleWidth - Padding, top + moduleHeight / 4 + Padding / 2);
            moduleFigure.Segments.Add(toRightTop);

            LineSegment toRightBottom = new LineSegment();
            toRightBottom.Point = new Point(left + moduleWidth - Padding, top + moduleHeight * 3 / 4 - Padding / 2);
            moduleFigure.Segments.Add(toRightBottom);

            LineSegment toMiddleBottom = new LineSegment();
            toMiddleBottom.Point = new Point(left + moduleWidth / 2, top + moduleHeight - Padding);
            moduleFigure.Segments.Add(toMiddleBottom);

            LineSegment toLeftBottom = new LineSegment();
            toLeftBottom.Point = new Point(left + Padding, top + moduleHeight * 3 / 4 - Padding / 2);
            moduleFigure.Segments.Add(toLeftBottom);

            LineSegment toLeftTop = new LineSegment();
            toLeftTop.Point = new Point(left + Padding, top + moduleHeight / 4 + Padding / 2);
            moduleFigure.Segments.Add(toLeftTop);

            return moduleFigure;
        }

        /// <summary>
        /// Returns six circles sharing one centre, from RDimensions[5] down to RDimensions[0]. With
        /// patternLeft 70, centre radius 30 and radius 20, a circle runs from x 80 to x 120 and
        /// back. Both arcs use the same default sweep, so traversed in opposite directions they
        /// trace both halves. Under PathGeometry's default EvenOdd fill rule, nested circles fill
        /// as alternating rings.
        /// </summary>
        private static List<PathFigure> GetEllipsesFigures(Dimensions dimensions, double patternLeft, double centerY)
        {
            List<PathFigure> ellipsesFigures = new List<PathFigure>();
            double centerRadius = dimensions.RDimensions[5];
            for (int i = 0; i < 6; i++)
            {
                double radiusX = dimensions.RDimensions[5 - i];
                double startPointX = patternLeft + centerRadius - radiusX;
                double arcSegmentX = patternLeft + centerRadius + radiusX;

                PathFigure arc = new PathFigure { StartPoint = new Point(startPointX, centerY) };
                ArcSegment topArc = new ArcSegment { Point = new Point(arcSegmentX, centerY), Size = new Size(radiusX, radiusX) };
                arc.Segments.Add(topArc);
                ArcSegment bottomArc = new ArcSegment { Point = new Point(startPointX, centerY), Size = new Size(radiusX, radiusX) };
                arc.Segments.Add(bottomArc);

                ellipsesFigures.Add(arc);
            }

            return ellipsesFigures;
        }

        private void UpdateModulePanelLDimension(Size size)
        {
            // When both sides are unbounded, the size is treated as zero, so the stretching modes
            // scale from nothing.
            if (double.IsInfinity(size.Width) && double.IsInfinity(size.Height))
            {
                size.Width = size.Height = 0;
            }

            switch (Barcode.Stretch)
            {
                case Stretch.None:
                    {
                        // None ignores the offered size.
                        LDimension = MaxiCodeAlgorithm.NominalPanelL;
                        break;
                    }
                case Stretch.Uniform:
                    {
                        // Fits the limiting side. For 200 by 300 the threshold is about 316.7, so
                        // the width is used: its millimetres times 29/32. Otherwise the height's
                        // millimetres times √3·29/52.5 is used.
                        if (size.Width < size.Height * Math.Sqrt(3) * 32 / 52.5)
                        {
                            // An unbounded chosen side counts as zero.
                            if (double.IsInfinity(size.Width))
                            {
                                size.Width = 0;
                            }

                            LDimension = MeasureHelper.GetXMilimeters(size.Width) * 29d / 32;
                        }
                        else
                        {
                            if (double.IsInfinity(size.Height))
                            {
                                size.Height = 0;
                            }

                            LDimension = MeasureHelper.GetYMilimenters(size.Height) * Math.Sqrt(3) * 29d / 52.5;
                        }

                        break;
                    }
                case Stretch.UniformToFill:
                    {
                        // Compares the raw sides and scales from the larger one with the same
                        // conversions; equal sides use the height.
                        if (size.Width > size.Height)
                        {
                            if (double.IsInfinity(size.Width))
                            {
                                size.Width = 0;
                            }

                            LDimension = MeasureHelper.GetXMilimeters(size.Width) * 29d / 32;
                        }
                        else
                        {
                            if (double.IsInfinity(size.Height))
                            {
                                size.Height = 0;
                            }

                            LDimension = MeasureHelper.GetYMilimenters(size.Height) * Math.Sqrt(3) * 29d / 52.5;
                        }

                        break;
                    }
                default:
                    {
                        // Every other Stretch value, Fill included, follows the Uniform rule.
                        if (size.Width < size.Height * Math.Sqrt(3) * 32 / 52.5)
                        {
                            if (double.IsInfinity(size.Width))
                            {
                                size.Width = 0;
                            }

                            LDimension = MeasureHelper.GetXMilimeters(size.Width) * 29d / 32;
                        }
                        else
                        {
                            if (double.IsInfinity(size.Height))
                            {
                                size.Height = 0;
                            }

                            LDimension = MeasureHelper.GetYMilimenters(size.Height) * Math.Sqrt(3) * 29d / 52.5;
                        }

                        break;
                    }
            }
        }
    }
}
