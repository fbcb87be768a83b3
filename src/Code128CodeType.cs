using System.Runtime.CompilerServices;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Specifies type for <see cref="XamCode128Barcode.CodeType"/> parameter.
    /// </summary>
    [DontHide()]
    public enum Code128CodeType
    {
        /// <summary>
        /// <b>Standard</b> code type, 
        /// </summary>
        Standard,

        /// <summary>
        /// <b>UCC/EAN</b> code type that encodes the FNC1 function character after the mandatory Start Code in the first position of the message. Allows use the <see cref="XamCode128Barcode.ApplicationIdentifier"> ApplicationIdentifier </see> property.
        /// </summary>
        Ucc
    }
}
