using System.Runtime.CompilerServices;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Specifies FNC character mode for <see cref="XamQRCodeBarcode"/>.
    /// <para><b>Note:</b> For more information about the different FNC modes see Application Indicator topic in NetAdvantage help documentation.</para>
    /// </summary>
    [DontHide()]
    public enum Fnc1Mode
    {
        /// <summary>
        /// FNC1 character will not be placed at the beginning of data.
        /// </summary>
        None = 0,

        /// <summary>
        /// FNC1 character will be placed at the beginning of data.
        /// </summary>
        Gs1 = 1,

        /// <summary>
        /// FNC1 character will be placed at the beginning of data. An additional character defined by <see cref="XamQRCodeBarcode.ApplicationIndicator"/> property will be
        /// placed after FNC1 character.
        /// </summary>
        Industry = 2,
    }
}
