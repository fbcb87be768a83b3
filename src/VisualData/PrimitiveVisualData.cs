using System.Windows;

namespace Infragistics.Controls.Barcodes.VisualData
{
	/// <summary>
	/// Contains the serialization of one visual element of a barcode.
	/// </summary>
	[DontObfuscate]
	public abstract class PrimitiveVisualData
	{
		/// <summary>
		/// Maps the element's coordinates into the viewport, which becomes the unit square.
		/// </summary>
		/// <param name="viewport">The visible area that the barcode occupies.</param>
		public abstract void ScaleByViewport(Rect viewport);

		/// <summary>
		/// Gets the serialized data.
		/// </summary>
		/// <returns>Returns a string that contains the serialized data.</returns>
		public abstract string Serialize();
	}
}
