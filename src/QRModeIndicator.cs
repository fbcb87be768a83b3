/*
 * Internal QR mode indicators; each value is a decimal literal of only 0s and 1s, so Alphanumeric
 * is ten, not two.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;

using System.Windows.Controls.Primitives;
using Infragistics;


namespace Infragistics.Controls.Barcodes
{
    internal enum QRModeIndicator
    {
        Eci = 111,
        Numeric = 1,
        Alphanumeric = 10,
        Byte = 100,
        Kanji = 1000,
        StructuredAppend = 11,
        Fnc1First = 101,
        Fnc1Second = 1001,
        /// <summary>
        /// Terminator is 0, the value an unset field of this type holds.
        /// </summary>
        Terminator = 0,
    }
}
