/*
 * Internal text submodes, each one bit, from 1 << 16 (65536) to 1 << 19 (524288).
 */
using System.Windows;
using System.Windows.Automation.Peers;

using System.Windows.Controls.Primitives;
using Infragistics;


namespace Infragistics.Controls.Barcodes
{
    internal enum TextSubmode
    {
        Alpha = 1 << 16,
        Lower = 1 << 17,
        Mixed = 1 << 18,
        Punctuation = 1 << 19,
    }
}
