/*
 * Holds optional PDF417 column count, row count and aspect ratio; the parameterless constructor
 * sets each to XamPdf417Barcode.NullValue.
 */
namespace Infragistics.Controls.Barcodes
{
    internal class SizeSettings
    {
        internal SizeSettings()
        {
            Columns = XamPdf417Barcode.NullValue;
            Rows = XamPdf417Barcode.NullValue;
            AspectRatio = XamPdf417Barcode.NullValue;
        }

        internal SizeSettings(int? columns, int? rows, double? aspectRatio)
        {
            Columns = columns;
            Rows = rows;
            AspectRatio = aspectRatio;
        }

        public int? Columns { get; set; }
        public int? Rows { get; set; }
        public double? AspectRatio { get; set; }
    }
}
