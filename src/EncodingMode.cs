using System;
using System.Runtime.CompilerServices;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Specifies type for <see cref="XamQRCodeBarcode.EncodingMode"/>parameter.
    /// </summary>
    [DontHide()]
    public enum EncodingMode
    {
        /// <summary>
        /// Allows encoder to choice the most compact mode that fits data.
        /// </summary>
        Undefined = -1,

        /// <summary>
        /// Data supports only the decimal digits 0-9.
        /// </summary>
        Numeric = 0,

        /// <summary>
        /// Data allows to use the six additional characters in addition to decimal digits.
        /// </summary>
        Alphanumeric,

        /// <summary>
        /// Data is encoded as bytes, using the raw bits of the data, converted into bytes.
        /// </summary>
        Byte,

        /// <summary>
        /// Kanji encoding mode packs pairs of dual-byte characters into 13 bits.
        /// </summary>
        Kanji,
    }
}
