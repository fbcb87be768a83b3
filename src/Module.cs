using System.Windows;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Represents a single unit of the barcode.
    /// </summary>
    public class Module
    {
        /// <summary>
        /// Represents a single unit of the barcode.
        /// </summary>
        public Module() { }

        /// <summary>
        /// Represents a single unit of the barcode.
        /// </summary>
        public Module(int row, int column, int rowSpan, int colSpan)
        {
            Row = row;
            Column = column;
            RowSpan = rowSpan;
            ColSpan = colSpan;
        }

        /// <summary>
        /// Gets a row number related to the module.
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// Gets a column number related to the module.
        /// </summary>
        public int Column { get; set; }   

        /// <summary>
        /// Gets a value indicating how many rows the module spans across.
        /// </summary>
        public int RowSpan { get; set; }

        /// <summary>
        /// Gets a value indicating how many columns the module spans across.
        /// </summary>
        public int ColSpan { get; set; }
    }
}
