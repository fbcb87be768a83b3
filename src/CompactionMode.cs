using System;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Specifies type for <see cref="XamPDF417Barcode.Compaction"/>parameter.
    /// </summary>
    public enum CompactionMode
    {
        /// <summary>
        /// Allows encoder to choose the most compact mode that fits data.
        /// </summary>
        Unspecified,

        /// <summary>
        /// "Byte compaction combines six bytes of input into five codewords. It is used for representing all the possible codewords in a byte stream, including the 8-bit binary data that is otherwise not allowed in barcode messages".
        /// </summary>
        Byte,

        /// <summary>
        /// "Used to compress ASCII characters in the range 32 - 126 (space, numbers, upper-case letters and a few punctuation symbols)".
        /// </summary>
        Text,

        /// <summary>
        /// "Used to compress unsigned integers, which are concatenated ASCII coded decimal digits. Text compaction is more efficient than numeric compaction in cases where the first numeric element length is less than 13 digits."
        /// </summary>
        Numeric
    }
}
