namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Specifies type for <see cref="XamPDF417Barcode.ErrorCorrectionLevel"/> parameter.
	/// </summary>
	public enum Pdf417ErrorCorrectionLevel
	{
		/// <summary>
		/// PDF417 level 0.
		/// </summary>
		Level0,

		/// <summary>
		/// PDF417 level 1.
		/// </summary>
		Level1,

		/// <summary>
		/// PDF417 level 2.
		/// </summary>
		Level2,

		/// <summary>
		/// PDF417 level 3.
		/// </summary>
		Level3,

		/// <summary>
		/// PDF417 level 4.
		/// </summary>
		Level4,

		/// <summary>
		/// PDF417 level 5.
		/// </summary>
		Level5,

		/// <summary>
		/// PDF417 level 6.
		/// </summary>
		Level6,

		/// <summary>
		/// PDF417 level 7.
		/// </summary>
		Level7,

		/// <summary>
		/// PDF417 level 8.
		/// </summary>
		Level8
	}
}
