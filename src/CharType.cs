/*
 * Internal character classes, each a single bit: Num 1, Fnc1 2, Alnu 4 and Fini 128.
 */
using System.Windows;
using System.Windows.Automation.Peers;

using System.Windows.Controls.Primitives;
using Infragistics;

using Infragistics.Controls.Barcodes;

namespace Infragistics.Controls.Barcodes
{
	internal enum CharType
	{
		Num = 1 << 0,
		Fnc1 = 1 << 1,
		Alnu = 1 << 2,
		/// <summary>
		/// No member takes bits 3 to 6.
		/// </summary>
		Fini = 1 << 7,
    }
}
