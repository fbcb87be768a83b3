/*
 * Looks up text encodings by code page number or by name for the barcode it is built with. The
 * static constructor registers the code pages provider before any lookup.
 */
using System.Windows;

namespace Infragistics.Controls.Barcodes
{
	#region BarcodeEncodedAlgorithm

	internal class BarcodeEncodedAlgorithm : BarcodeAlgorithm
	{
		private XamBarcode Barcode
		{
			get;
			set;
		}

		static BarcodeEncodedAlgorithm()
		{
			// The code pages beyond UTF and Latin-1 (Shift-JIS, ISO-8859-x, ...) need the provider.
			System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
		}

		public BarcodeEncodedAlgorithm(XamBarcode barcode)
		{
			this.Barcode = barcode;
		}

		/// <summary>
		/// An unknown number or name is passed straight to Encoding.GetEncoding, which throws
		/// rather than returning null.
		/// </summary>
		public System.Text.Encoding GetEncoding(int codePage)
		{
			return System.Text.Encoding.GetEncoding(codePage);
		}

		public System.Text.Encoding GetEncoding(string name)
		{
			return System.Text.Encoding.GetEncoding(name);
		}
	}

	#endregion //BarcodeEncodedAlgorithm
}
