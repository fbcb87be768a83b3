/*
 * Internal algorithm modes; Error is 0, the value of an unset field of this type.
 */
using System.Windows;
using System.Windows.Automation.Peers;

using System.Windows.Controls.Primitives;
using Infragistics;

using Infragistics.Controls.Barcodes;

namespace Infragistics.Controls.Barcodes
{
	internal enum Gs1DataBarAlgorithmMode
	{
		Error = 0,
		Num = 1 << 0,
		Alnu = 1 << 1,
		/// <summary>
		/// 3 equals Num | Alnu, so a bit test for either matches Iso.
		/// </summary>
		Iso = 3,
		Fini = 5
	}
}
