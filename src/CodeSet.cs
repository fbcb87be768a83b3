/*
 * Internal code sets valued at their letters' character codes, so (char)CodeSet.C gives 'C'.
 */
using System.Windows;
using System.Windows.Automation.Peers;

using System.Windows.Controls.Primitives;
using Infragistics;


namespace Infragistics.Controls.Barcodes
{
    internal enum CodeSet
    {
        A = 65,
        B = 66,
        C = 67,
        D = 68,
        E = 69,
    }
}
