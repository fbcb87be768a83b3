using System.Windows;
using System.Windows.Automation.Peers;

using System.Windows.Controls.Primitives;
using Infragistics;

using System.Runtime.CompilerServices;
using Infragistics.Controls.Barcodes;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Specifies type for <see cref="XamEanUpcBarcode.BarsFillMode"/> parameter.
    /// <para><b>Note:</b> For more information about the different fills mode see Quiet Zones topic in NetAdvantage help documentation.</para>
	/// </summary>
    [DontHide()]
	public enum BarsFillMode
	{
		/// <summary>
        /// Additional quiet zones are added if the control is stretches horizontally.
		/// </summary>
		FillSpace,

		/// <summary>
        /// Additional quiet zones are added, so the space on left and right are the same.
		/// </summary>
		EnsureEqualSize,
	}


}
