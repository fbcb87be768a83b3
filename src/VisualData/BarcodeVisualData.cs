using System.Windows;
using System.Runtime.CompilerServices;
using System.Text;
using Infragistics.Controls.Barcodes;

namespace Infragistics.Controls.Barcodes.VisualData
{
	#region Barcode Visual Data
		
		#region BarcodeVisualData

	/// <summary>
	/// Contains the structure of the parent barcode serialization.
	/// </summary>
	[DontObfuscate]
	public class BarcodeVisualData
	{
		/// <summary>
		/// Gets/sets the visible area that the barcode occupies.
		/// </summary>
		public Rect Viewport { get; set; }
	}
		#endregion // BarcodeVisualData

		#region GridBarcodeVisualData

	/// <summary>
	/// Contains the structure of the serialization for classes inheriting from XamBarcode.
	/// </summary>
	[DontObfuscate]
	public class GridBarcodeVisualData : BarcodeVisualData
	{
		#region Public methods

		#region ScaleByViewport

		/// <summary>
		/// Modifies the serialized data based on the viewport.
		/// </summary>
		public virtual void ScaleByViewport()
		{
			if (this.FiguresPath != null)
			{
				this.FiguresPath.ScaleByViewport(this.Viewport);
			}

			if (this.FiguresPathRect != null)
			{
				this.FiguresPathRect.ScaleByViewport(this.Viewport);
			}
		}

		#endregion // ScaleByViewport
		
		#region Serialize

		/// <summary>
		/// Gets the serialized data.
		/// </summary>
		/// <returns>Returns a string that contains the serialized data.</returns>
		public string Serialize()
		{
			StringBuilder sb = new StringBuilder();
			bool oneParam = true;

			sb.AppendLine("{");
		
			if (this.FiguresPath != null)
			{
				if (oneParam)
				{
					oneParam = false;
				}
				else
				{
					sb.Append(", ");
				}

				sb.Append("figuresPath: ");
				sb.AppendLine(this.FiguresPath.Serialize());
			}

			if (this.FiguresPathRect != null)
			{
				if (oneParam)
				{
					oneParam = false;
				}
				else
				{
					sb.Append(", ");
				}

				sb.Append("figuresPathRect: ");
				sb.AppendLine(this.FiguresPathRect.Serialize());
			}

			if (oneParam)
			{
				oneParam = false;
			}
			else
			{
				sb.Append(", ");
			}

			sb.Append("viewport: {");
			sb.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "left: {0}, top: {1}, width: {2}, height: {3}", this.Viewport.Left, this.Viewport.Top, this.Viewport.Width, this.Viewport.Height));
			sb.AppendLine("}");
			
			sb.AppendLine("}");

			return sb.ToString();
		}

		#endregion // Serialize

		#endregion // Public methods

		#region Public Properties

		#region FiguresPath

		/// <summary>
		/// Gets/sets the visual data of the parent barcode.
		/// </summary>
		public PrimitiveVisualData FiguresPath { get; set; }

		#endregion // FiguresPath

		#region FiguresPathRect

		/// <summary>
		/// Gets/sets the visual data of the children in the parent barcode.
		/// </summary>
		public PrimitiveVisualData FiguresPathRect { get; set; }

		#endregion // FiguresPathRect

		#endregion // Public Properties
	}

		#endregion // GridBarcodeVisualData

	#endregion // Barcode Visual Data
}
