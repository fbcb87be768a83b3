using System;
using System.Runtime.CompilerServices;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Specifies the size version for <see cref="XamQRCodeBarcode"/>.
	/// <para><b>Note:</b> For more information about the size version see QR Code Size Version topic in NetAdvantage help documentation.</para>
	/// </summary>
    [DontHide()]
	public enum SizeVersion
	{
		/// <summary>
		/// Size version will be determined by barcode engine.
		/// </summary>
		Undefined = 0x0,

		/// <summary>
		/// Version 1.
		/// </summary>
		Version1 = 0x1,

		/// <summary>
		/// Version 2.
		/// </summary>
		Version2 = 0x2,

		/// <summary>
		/// Version 3.
		/// </summary>
		Version3 = 0x3,

		/// <summary>
		/// Version 4.
		/// </summary>
		Version4 = 0x4,

		/// <summary>
		/// Version 5.
		/// </summary>
		Version5 = 0x5,

		/// <summary>
		/// Version 6.
		/// </summary>
		Version6 = 0x6,

		/// <summary>
		/// Version 7.
		/// </summary>
		Version7 = 0x7,

		/// <summary>
		/// Version 8.
		/// </summary>
		Version8 = 0x8,

		/// <summary>
		/// Version 9.
		/// </summary>
		Version9 = 0x9,

		/// <summary>
		/// Version 10.
		/// </summary>
		Version10 = 0x0A,

		/// <summary>
		/// Version 11.
		/// </summary>
		Version11 = 0x0B,

		/// <summary>
		/// Version 12.
		/// </summary>
		Version12 = 0x0C,

		/// <summary>
		/// Version 13.
		/// </summary>
		Version13 = 0x0D,

		/// <summary>
		/// Version 14.
		/// </summary>
		Version14 = 0x0E,

		/// <summary>
		/// Version 15.
		/// </summary>
		Version15 = 0x0F,

		/// <summary>
		/// Version 16.
		/// </summary>
		Version16 = 0x10,

		/// <summary>
		/// Version 17.
		/// </summary>
		Version17 = 0x11,

		/// <summary>
		/// Version 18.
		/// </summary>
		Version18 = 0x12,

		/// <summary>
		/// Version 19.
		/// </summary>
		Version19 = 0x13,

		/// <summary>
		/// Version 20.
		/// </summary>
		Version20 = 0x14,

		/// <summary>
		/// Version 21.
		/// </summary>
		Version21 = 0x15,

		/// <summary>
		/// Version 22.
		/// </summary>
		Version22 = 0x16,

		/// <summary>
		/// Version 23.
		/// </summary>
		Version23 = 0x17,

		/// <summary>
		/// Version 24.
		/// </summary>
		Version24 = 0x18,

		/// <summary>
		/// Version 25.
		/// </summary>
		Version25 = 0x19,

		/// <summary>
		/// Version 26.
		/// </summary>
		Version26 = 0x1A,

		/// <summary>
		/// Version 27.
		/// </summary>
		Version27 = 0x1B,

		/// <summary>
		/// Version 28.
		/// </summary>
		Version28 = 0x1C,

		/// <summary>
		/// Version 29.
		/// </summary>
		Version29 = 0x1D,

		/// <summary>
		/// Version 30.
		/// </summary>
		Version30 = 0x1E,

		/// <summary>
		/// Version 31.
		/// </summary>
		Version31 = 0x1F,

		/// <summary>
		/// Version 32.
		/// </summary>
		Version32 = 0x20,

		/// <summary>
		/// Version 33.
		/// </summary>
		Version33 = 0x21,

		/// <summary>
		/// Version 34.
		/// </summary>
		Version34 = 0x22,

		/// <summary>
		/// Version 35.
		/// </summary>
		Version35 = 0x23,

		/// <summary>
		/// Version 36.
		/// </summary>
		Version36 = 0x24,

		/// <summary>
		/// Version 37.
		/// </summary>
		Version37 = 0x25,

		/// <summary>
		/// Version 38.
		/// </summary>
		Version38 = 0x26,

		/// <summary>
		/// Version 39.
		/// </summary>
		Version39 = 0x27,

		/// <summary>
		/// Version 40.
		/// </summary>
		Version40 = 0x28
	}
}
