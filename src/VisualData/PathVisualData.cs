using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Infragistics.Controls.Barcodes.VisualData
{
	/// <summary>
	/// Contains the serialization of a path: its name and its geometry.
	/// </summary>
	[DontObfuscate]
	public class PathVisualData : PrimitiveVisualData
	{
		private readonly string _name;
		private PathGeometry _data;

		/// <summary>
		/// Initializes a new instance of the <see cref="PathVisualData"/> class from a copy of the path's geometry.
		/// </summary>
		/// <param name="name">The name of the path.</param>
		/// <param name="path">The path.</param>
		public PathVisualData(string name, Path path)
		{
			this._name = name;
			this._data = path.Data == null ? new PathGeometry() : PathGeometry.CreateFromGeometry(path.Data);
		}

		/// <summary>
		/// Maps the geometry into the viewport, which becomes the unit square.
		/// </summary>
		/// <param name="viewport">The visible area that the barcode occupies.</param>
		public override void ScaleByViewport(Rect viewport)
		{
			Matrix matrix = new Matrix(1 / viewport.Width, 0, 0, 1 / viewport.Height, -viewport.Left / viewport.Width, -viewport.Top / viewport.Height);
			PathGeometry scaled = this._data.Clone();
			scaled.Transform = new MatrixTransform(matrix);
			this._data = scaled.GetFlattenedPathGeometry();
		}

		/// <summary>
		/// Gets the serialized data.
		/// </summary>
		/// <returns>Returns a string that contains the serialized data.</returns>
		public override string Serialize()
		{
			return "{name: \"" + this._name + "\", data: \"" + this._data.ToString(CultureInfo.InvariantCulture) + "\"}";
		}
	}
}
