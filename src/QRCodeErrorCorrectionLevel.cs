using System.Runtime.CompilerServices;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
    /// Specifies the error correction level for <see cref="XamQRCodeBarcode.ErrorCorrectionLevel"/> property.
	/// </summary>
    [DontHide()]
    public enum QRCodeErrorCorrectionLevel
	{
		/// <summary>
		/// Low level. Approximately 7%.
		/// </summary>
		Low = 0x01,

		/// <summary>
		/// Medium level. Approximately 15%.
		/// </summary>
		Medium = 0x00,

		/// <summary>
		/// Quartile level. Approximately 25%.
		/// </summary>
		Quartil = 0x03,

		/// <summary>
		/// High level. Approximately 30%.
		/// </summary>
		High = 0x02
	}
}
