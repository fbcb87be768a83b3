namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Helper class for measuring barcodes and konvert milimeters to pixels and vice versa
	/// </summary>
	internal static class MeasureHelper
	{
		#region Members
		/// <summary>
		/// Horizontal resolution in dots per inch
		/// </summary>
		public static double XDpi
		{
			get { return 96.0; }
		}

		/// <summary>
		/// Vertical resolution in dots per inch
		/// </summary>
		public static double YDpi
		{
			get { return 96.0; }
		}
		#endregion
		#region Methods

		public static double GetXPixels(double milimeters)
		{
			double dpi = XDpi;
			return ConvertToInch(milimeters * dpi);
		}

		public static double GetYPixels(double milimeters)
		{
			double dpi = YDpi;
			return ConvertToInch(milimeters * dpi);
		}
		public static double GetXMilimeters(double pixels)
		{
			return ConvertToMilimeters(pixels / XDpi);
		}
		public static double GetYMilimenters(double pixels)
		{
			return ConvertToMilimeters(pixels / YDpi);
		}
		public static double ConvertToInch(double milimeters)
		{
			//1 inch = 25.4 milimeters
			return milimeters / 25.4d;
		}
		public static double ConvertToMilimeters(double inches)
		{
			return inches * 25.4d;
		}
		#endregion
	}
}
