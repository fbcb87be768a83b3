/*
 * Two internal MaxiCode error correction levels; Standard is 0, the default value.
 */
using System.Windows;
using System.Windows.Automation.Peers;

using System.Windows.Controls.Primitives;
using Infragistics;

using Infragistics.Controls.Barcodes;

namespace Infragistics.Controls.Barcodes
{
	internal enum MaxiCodeErrorCorrectionLevel
	{
		Standard,
		Enhanced,
	}
}
