/*
 * Connects a grid-based barcode to its template and reports where its drawn bars sit. When the
 * template is applied, it finds the grid part, links it back to the barcode, binds its background
 * to the barcode's Background, centres it and fills the figure path with the barcode's Foreground.
 * ErrorMessage hands an ArgumentException to the barcode and then empties the grid.
 * ExportFiguresPathRect turns the figure path's bounds into a rectangle in barcode coordinates,
 * and GetBounds finds the grid's offset even across separate visual roots.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Infragistics.Controls.Barcodes
{
	public class XamGridBarcodeView : XamBarcodeView
	{
		internal const string BarcodeGridName = "BarcodeGrid";

		private XamGridBarcode GridBarcode { get; set; }

		public XamGridBarcodeView(XamGridBarcode barcode) : base(barcode)
		{
			this.GridBarcode = barcode;
		}

		public override void OnTemplateProvided(Func<string, DependencyObject> getTemplateChild)
		{
			base.OnTemplateProvided(getTemplateChild);
			// The cast gives null when the part is missing or of another type; the setup below is
			// then skipped and BarcodeGrid stays null.
			this.GridBarcode.BarcodeGrid = getTemplateChild.Invoke(BarcodeGridName) as BarcodeGrid;
			if (this.GridBarcode.BarcodeGrid != null)
			{
				this.GridBarcode.BarcodeGrid.Barcode = this.GridBarcode;
				// A binding with the barcode as source means later changes to the barcode's
				// Background reach the grid.
				var binding = new Binding();
				binding.Path = new PropertyPath("Background");
				binding.Source = this.GridBarcode;
				this.GridBarcode.BarcodeGrid.SetBinding(Panel.BackgroundProperty, binding);
				this.GridBarcode.BarcodeGrid.VerticalAlignment = VerticalAlignment.Center;
				this.GridBarcode.BarcodeGrid.HorizontalAlignment = HorizontalAlignment.Center;
				if (this.GridBarcode.BarcodeGrid.FiguresPath != null)
				{
					this.GridBarcode.BarcodeGrid.FiguresPath.Fill = this.GridBarcode.Foreground;
				}
			}
		}

		internal void ErrorMessage(string errorMessage)
		{
			Exception exc = new ArgumentException(errorMessage);
			this.Barcode.ErrorMessage(exc);
			this.GridBarcode.ClearBarcodeGrid();
		}

		internal void MeasureBarcodeGrid()
		{
		}

		/// <summary>
		/// Shifts the path geometry's bounds by the grid's offset inside the barcode; a null
		/// BarcodeGrid makes GetBounds throw ArgumentNullException.
		/// </summary>
		internal Path ExportFiguresPathRect()
		{
			var parentRect = GetBounds(this.GridBarcode.BarcodeGrid, this.Barcode);
			var pathRect = this.GridBarcode.BarcodeGrid.FiguresPath.Data.Bounds;
			pathRect.X += parentRect.X;
			pathRect.Y += parentRect.Y;
			return new Path { Data = new RectangleGeometry { Rect = pathRect } };
		}

		private Rect GetBounds(FrameworkElement element, FrameworkElement relativeTo)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			// UpdateLayout runs first so that ActualWidth, ActualHeight and the transforms reflect
			// the current layout.
			element.UpdateLayout();

			GeneralTransform gt = null;
			Point point;
			double x, y;
			// An InvalidOperationException from transforming, or from PointToScreen on an element
			// with no presentation source, is rewrapped, and the outer catch adds a hint that the
			// element may not be visible.
			try
			{
				try
				{
					if (relativeTo != null)
					{
						System.Windows.Media.Visual rv = GetVisualParentRoot(element);
						System.Windows.Media.Visual rt = GetVisualParentRoot(relativeTo);
						if (rv == rt)
						{
							gt = element.TransformToVisual(relativeTo);
							point = gt.Transform(new Point(0, 0));
							x = point.X;
							y = point.Y;
						}
						else
						{
							// Different roots have no shared transform, so each side is mapped to
							// its own root, and the roots' screen positions close the gap.
							gt = element.TransformToVisual(rv);
							Point pv = gt.Transform(new Point(0, 0));
							Point ov = rv.PointToScreen(new Point(0, 0));
							GeneralTransform gt2 = relativeTo.TransformToVisual(rt);
							Point pt = gt2.Transform(new Point(0, 0));

							Point ot = rt.PointToScreen(new Point(0, 0));
							x = pv.X + ov.X - (pt.X + ot.X);
							y = pv.Y + ov.Y - (pt.Y + ot.Y);
							point = new Point(x, y);
						}
					}
					else
					{
						// With no relativeTo, the result is relative to the application's main
						// window.
						System.Windows.Media.Visual rv = GetVisualParentRoot(element);
						gt = element.TransformToVisual(rv);
						Point pv = rv.PointToScreen(new Point(0, 0));
						Point ov = Application.Current.MainWindow.PointToScreen(new Point(0, 0));
						point = gt.Transform(new Point(0, 0));
						x = point.X + pv.X - ov.X;
						y = point.Y + pv.Y - ov.Y;
					}
				}
				catch (InvalidOperationException ex) { throw new ArgumentException(ex.Message, ex); }
			}
			catch (ArgumentException ex) { throw new ArgumentException("The element may be not visible. GetBounds can only be used on visible elements.", ex); }

			// Mapping the far corner gives the size; a mirroring transform can make it negative.
			// For example, an origin at x=100 and a far corner at x=40 give w=-60, which becomes
			// w=60 with x moved to 40.
			Point p = gt.Transform(new Point(element.ActualWidth, element.ActualHeight));
			double w = p.X - point.X;
			if (w < 0)
			{
				w = -w;
				x -= w;
			}
			double h = p.Y - point.Y;
			if (h < 0)
			{
				h = -h;
				y -= h;
			}
			return new Rect(x, y, w, h);
		}

		/// <summary>
		/// Climbs VisualTreeHelper.GetParent until no parent is left and returns that top visual;
		/// an element with no parent is its own root.
		/// </summary>
		private static System.Windows.Media.Visual GetVisualParentRoot(System.Windows.Media.Visual element)
		{
			System.Windows.Media.Visual elem = element;
			System.Windows.Media.Visual parentElem;
			while (elem != null)
			{
				parentElem = System.Windows.Media.VisualTreeHelper.GetParent(elem) as System.Windows.Media.Visual;
				if (parentElem == null)
				{
					return elem;
				}
				elem = parentElem;
			}
			return elem;
		}
	}
}
