/*
 * Derives module sizes and six scaled measurements from one length, converting each to pixels
 * through MeasureHelper. UpdateDimensions overwrites every field, so it must run before any of
 * them is read.
 */
namespace Infragistics.Controls.Barcodes
{
    using System;

    internal class Dimensions
    {
        public double ModuleW;
        public double ModuleX;
        public double ModuleY;
        public double ModuleV;
        public double[] RDimensions;

        public void UpdateDimensions(double lDimension)
        {
            // With lDimension 29, ModuleW is 1, ModuleV is about 1.155 and ModuleY about 0.866
            // before pixel conversion.
            this.ModuleW = lDimension / 29.0;
            this.ModuleV = 2.0 / Math.Sqrt(3) * this.ModuleW;
            this.ModuleX = this.ModuleW;
            this.ModuleY = 1.5 / Math.Sqrt(3) * this.ModuleW;

            this.ModuleY = MeasureHelper.GetYPixels(this.ModuleY);
            this.ModuleW = MeasureHelper.GetXPixels(this.ModuleW);
            this.ModuleV = MeasureHelper.GetYPixels(this.ModuleV);
            this.ModuleX = MeasureHelper.GetXPixels(this.ModuleX);

            RDimensions = new double[6];

            // Scales each fixed value by lDimension over NominalPanelL, so at the nominal length
            // the ratio is 1.
            var ratio = lDimension / MaxiCodeAlgorithm.NominalPanelL;
            RDimensions[0] = ratio * MeasureHelper.GetXPixels(0.51);
            RDimensions[1] = ratio * MeasureHelper.GetXPixels(1.18);
            RDimensions[2] = ratio * MeasureHelper.GetXPixels(1.86);
            RDimensions[3] = ratio * MeasureHelper.GetXPixels(2.53);
            RDimensions[4] = ratio * MeasureHelper.GetXPixels(3.2);
            RDimensions[5] = ratio * MeasureHelper.GetXPixels(3.87);
        }
    }
}
