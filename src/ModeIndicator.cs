using System.Linq;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Specifies possible values for <see cref="XamMicroPDF417Barcode.ModeIndicator"></see> parameter.
    /// </summary>
    public enum ModeIndicator
    {

        /// <summary>
        /// Supports decimal digits and can compress two symbol characters per codeword.
        /// </summary>
        Mode2 = 2,

        /// <summary>
        /// Supports 7-bit ASCII character set, lower case and mixed ASCII characters, and can compress two symbol characters per codeword.
        /// </summary>
        Mode3 = 3,

        /// <summary>
        /// Supports 7-bit ASCII character set and can compress 1.667 symbol characters per codeword.
        /// </summary>
        Mode4 = 4,

        /// <summary>
        /// Supports 8-bit character set and character rearrangement. Input byte stream is compressed into codewords using base conversion from 256 to 900.
        /// </summary>
        Mode5 = 5,

        /// <summary>
        /// Uses 8-bit input set and random number generator for encryption.
        /// </summary>
        Mode6 = 6
    }
}
