using System.Windows;
using System.Windows.Automation.Peers;

using System.Windows.Controls.Primitives;
using Infragistics;

using System.Runtime.CompilerServices;
using Infragistics.Controls.Barcodes;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Specifies type for <see cref="XamEanUpcBarcode.CodeType"/> parameter.
	/// </summary>
    [DontHide()]
	public enum EanUpcCodeType
	{
		/// <summary>
		/// EAN-13 encodation - 12 digits plus check digit (13 digit bardcode).
		/// </summary>
		Ean13,

		/// <summary>
        /// EAN-8 encodation - 7 digits plus check digit (8 digit barcode).
		/// </summary>
		Ean8,

		/// <summary>
		/// UPC-A encodation - 11 digits plus check digit (12 digit barcode).
		/// </summary>
		UpcA,

		/// <summary>
		/// UPC-E encodation - used primarily for packages with small surface areas - 6 digits plus check digit (7 digit barcode).
		/// </summary>
		UpcE,
	}


}
