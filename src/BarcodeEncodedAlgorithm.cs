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

		public BarcodeEncodedAlgorithm(XamBarcode barcode)
		{
			this.Barcode = barcode;
		}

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
