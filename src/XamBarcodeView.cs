/*
 * Gives a barcode control its view helpers: it takes the error text block from the applied
 * template, measures label text, places labels on a Canvas, sets or clears a text brush and asks
 * the barcode to arrange itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Controls.Barcodes
{
	public class XamBarcodeView
	{
		private const string ErrorTextBlockName = "ErrorTextBlock";

		/// <summary>
		/// Measures labels that have no parent; only Text is copied onto it, so the label's own
		/// font settings are not used.
		/// </summary>
		private TextBlock _hiddenText = new TextBlock { IsHitTestVisible = false, Opacity = 0 };

		private TextBlock _errorTextBlock = new TextBlock();

		public XamBarcodeView(XamBarcode barcode)
		{
			this.Barcode = barcode;
		}

		protected XamBarcode Barcode { get; set; }

		public virtual void OnTemplateProvided(Func<string, DependencyObject> getTemplateChild)
		{
			this._errorTextBlock = getTemplateChild.Invoke(ErrorTextBlockName) as TextBlock;
		}

		public TextBlock GetErrorTextBlock()
		{
			return this._errorTextBlock;
		}

		public Size GetLabelSize(TextBlock tb)
		{
			if (tb.Parent == null)
			{
				this._hiddenText.Text = tb.Text;
				tb = this._hiddenText;
			}
			// Invalidating first forces a fresh measure; the infinite constraint yields the
			// unwrapped size.
			tb.InvalidateMeasure();
			tb.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

			Size labelSize = tb.DesiredSize;

			return labelSize;
		}

		public void OnInit()
		{
		}

		public void ScheduleArrange()
		{
			this.Barcode.ArrangeBarcode();
		}

		internal void PositionLabel(TextBlock tb, double x, double y)
		{
			Canvas.SetLeft(tb, x);
			Canvas.SetTop(tb, y);
		}

		public void ArrangeComplete()
		{
		}

		internal void SetTextBrush(TextBlock tb, Brush b)
		{
			if (b != null)
			{
				tb.Foreground = b;
			}
			else
			{
				// Clearing the value, rather than setting null, lets a styled or inherited
				// foreground apply again.
				tb.ClearValue(TextBlock.ForegroundProperty);
			}
		}

		internal void OnBrushChanged(string propertyName, object oldValue, object newValue)
		{
		}
	}
}
