using System.Runtime.CompilerServices;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Specifies the header display mode for a <see cref="XamQRCodeBarcode"/> barcode.
    /// </summary>
    [DontHide()]
    public enum HeaderDisplayMode
    {
        /// <summary>
        /// Hides the header and data.
        /// </summary>
        Hide = 0,

        /// <summary>
        /// Shows the header and data.
        /// </summary>
        Show = 1
    }
}
