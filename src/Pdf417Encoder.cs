using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using System.Text;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Builds the codewords of a PDF417 symbol (ISO/IEC 15438): the data compaction, the symbol size, the pad
	/// codewords and the Reed-Solomon error correction codewords.
	/// </summary>
	internal class Pdf417Encoder
	{
		#region Constants

		// the automatic compaction takes numeric compaction for 13 digits or more, text compaction for 5 text characters or more
		private const int MinNumericCount = 13;
		private const int MinTextCount = 5;

		// a group of numeric compaction holds 44 digits at most
		private const int NumericGroupLength = 44;

		// a symbol holds 928 codewords at most
		private const int MaxCodewords = 928;

		// The patterns of the codewords 0 - 928 of the clusters 0, 3 and 6 in turn (the codeword tables of ISO/IEC 15438).
		// A pattern always starts with a bar and ends with a space, so two bytes (big-endian) keep the 15 modules between,
		// the first one in the highest bit, a bar as 1.
		private const string PatternData =
			"auB1eHq+anB1PHqfVGBqOFQwKCBUGCgQVuBreHW+VnBrPHWfLGBWOCwwLuBXeGu+LnBXPGufLjhXHi94V74vPFefL756/WlwdLx6X1JgaTh0nlIwaRwkIFIY" +
			"aQ4kEFIMJAhTcGm8dN8mYFM4aZ4mMFMcaY8mGFMOJ3BTvGnfJzhTniccU48nvFPfJ54nj1FgaLh0XlEwaJx0TyIgURhojiIQUQwiCCIEI2BRuGjeIzBRnGjP" +
			"IxhRjiMMIwYjuFHeI5xRzyOOI95QsGhcdC8hIFCYaE4hEFCMaEchCFCGIQRQgyGwUNxobyGYUM4hjFDHIYYhg1DvIccgoFBYaC4gkFBMaCcgiFBGIIRQQyCC" +
			"INggzCDGIFBoF1AmUCMgQWVwcrx5X0pgZThynkowZRxyjxQgShgUEEtwZbxy3xZgSzhlnhYwSxwWGBYMF3BLvGXfFzhLnhccFw4XvEvfF54X321gdrh7Xm0w" +
			"dpx7T1ogbRh2jloQbQx2h1oIbQZJYGS4cl5bYEkwZJxyT1swbZx2zzYgEhBJDGSHNhBbDDYIE2BJuGTeN2ATMEmcZM83MFucbc83GBMMNwwTuEneN7gTnEnP" +
			"N5xbzzeOE9433hPPN89ssHZcey9ZIGyYdk5ZEGyMdkdZCGyGWQRZAkiwZFxyL1mwSJhkTjMgERBszmRHMxARCEiGMwhZhkiDEQIRsEjcZG8zsBGYSM4zmFnO" +
			"SMczjBGGEYMR3EjvM9wRzjPOEcczxzPvWKBsWHYuWJBsTHYnWIhsRliEbENYgliBEKBIWGQuMaAQkEhMZCcxkFjMbGcxiBCESEMxhFjDMYIQ2EhuMdgQzEhn" +
			"McxY5zHGEMMxwzHuMedYUGwsdhdYSGwmWERsI1hCWEEQUEgsZBcw0BBISCYwyFhmSCMwxBBCMMIQQRBsMOww5jDjbBZsE1ghSBYQJDBkMGIwYUVgYrhxXkUw" +
			"YpwKIEUYYo4KEEUMCggKBAtgRbhi3gswRZxizwsYRY4LDAsGC7hF3gucRc8LjgveC89msHNcea9NIGaYc05NEGaMc0dNCGaGTQRmg0SwYlxxL02wRJhiThsg" +
			"CRBmzmJHGxBNjESGGwgJBBsECbBE3GJvG7AJmGbvG5hNzkTHG4wJhhuGCdxE7xvcCc4bzgnHCe8b726gd1h7rm6Qd0x7p26Id0ZuhHdDboJMoGZYcy5doEyQ" +
			"d25zJ12Qbsx3Z12ITIRmQ12EbsNMgQigRFhiLhmgCJBETGInO6AZkEzMZmc7kF3MbudEQzuIGYRMwzuECIEI2ERuGdgIzERnO9gZzEznO8xd5wjDGcMI7hnu" +
			"COc77hnnblB3LHuXbkh3Jm5EdyNuQm5BTFBmLHMXXNBMSHc3XMhuZmYjXMRMQlzCTEFcwQhQRCxiFxjQCEhEJjnQGMhMZkQjOchc5ghCOcQYwghBGMEIbEQ3" +
			"GOwIZjnsGOYIYznmGOMIdzn3bih3Fm4kdxNuIm4hTChmFlxoTCRmE1xkbjNcYkwhXGEIKEQWGGgIJEQTOOgYZEwzOORccwghOOIYYTjhGHY49jjzdwtuEWYL" +
			"TBJMEQgUGDQ4dAgRGDFCsAUgQpgFEEKMYUcFCEKGBQRCgwWwQtxhbwWYQs4FjELHBYYFgwXcQu8FzgXHBe9GoGNYca5GkGNMRohjRkaEY0NGggSgQlhhLg2g" +
			"BJBjbmEnDZBGzGNnDYgEhEJDDYRGwwSBBNhCbg3YBMxCZw3MRucNxgTDBO4N7gTnDednUHOseddnSHOmZ0Rzo2dCZ0FGUGMsTtBGSGMmTshnZmMjTsRGQk7C" +
			"RkFOwQRQQiwM0ARIYzcd0AzIRmZCIx3ITuYEQh3EDMIEQQzBBGxCNwzsBGYd7AzmBGMd5gzjBHcM9x33d6h71neke9N3onehZyhzlm9od7Zzk29kd7NvYmch" +
			"b2FGKGMWTmhGJGMTXuhOZGczXuRvc0YhXuJOYV7hBChCFgxoBCRCExzoDGRGMz3oHOROcwQhPeRe8wxhPeIENgx2BDMc9gxzPfYc8z3zd5R7y3eSd5FnFHOL" +
			"bzR3m28yZxFvMUYUYwtONEYSXnROMkYRXnJOMV5xBBRCCww0RhscdAwyBBE89BxyDDE88hxxPPEMOzz7d4lvGm8ZThpeOl45DBocOjx6PHkCoAKQQUwCiAKE" +
			"AoIC2ALMAsYCwwLuAudDUENIYaZDRGGjQ0JDQQJQQSwG0ENsQSYGyENmBsRDYwbCAkEGwQJsQTcG7EN3BuYCYwbjAncG92OoY6RjomOhQyhHaGO2YZNHZGOz" +
			"R2JDIUdhAigGaAIkQRMO6AZkAiIO5AZiAiEO4gZhAjYGdgIzDvYGcw7zc9Rz0nPRY5RntHPbZ7JjkWexQxRhi0c0Y5tPdEcyQxFPckcxT3ECFEELBjRDGw50" +
			"BjICER70DnIGMR7yDnECGwY7Dnse+3vqe+lzynfac8l32WOKZ5pjiW+6Z5lvuUMKRxpDCU86RxlfenqwfVx1IHqYfU51EHqMfUd1CHqGdQR6g3UCdbB63H1v" +
			"ayB1mHrOaxB1jHrHawh1hmsEdYNrAmuwddx671cga5h1zlcQa4x1x1cIa4ZXBGuDVwJXsGvcde8vIFeYa84vEFeMa8cvCFeGLwRXgy+wV9xr7y+YV84vjFfH" +
			"L4Yv3FfvL84vx3Sgelh9LnSQekx9J3SIekZ0hHpDdIJ0gWmgdNh6bmmQdMx6Z2mIdMZphHTDaYJpgVOgadh07lOQacx051OIacZThGnDU4JTgSegU9hp7ieQ" +
			"U8xp5yeIU8YnhFPDJ4In2FPuJ8xT5yfGJ8Mn7ifndFB6LH0XdEh6JnREeiN0QnRBaNB0bHo3aMh0ZmjEdGNowmjBUdBo7HR3Ucho5lHEaONRwlHBI9BR7Gj3" +
			"I8hR5iPEUeMjwiPBI+xR9yPmI+Mj93QoehZ0JHoTdCJ0IWhodDZoZHQzaGJoYVDoaHZQ5GhzUOJQ4SHoUPYh5FDzIeIh4SH2IfN0FHoLdBJ0EWg0dBtoMmgx" +
			"UHRoO1ByUHEg9FB7IPIg8XQKdAloGmgZUDpQOXKgeVh8rnKQeUx8p3KIeUZyhHlDcoJygWWgcth5bmWQcsx5Z2WIcsZlhHLDZYJlgUugZdhy7kuQZcxy50uI" +
			"ZcZLhGXDS4JLgRegS9hl7heQS8xl5xeIS8YXhEvDF4IX2EvuF8xL5xfGF8MX7hfne1B9rDX4e0h9pjT8e0R9ozR+e0J7QXJQeSx8l3bQckh9t3bIe2Z5I3bE" +
			"ckJ2wnJBdsFk0HJseTdt0GTIcmZtyHbmcmNtxGTCbcJkwW3BSdBk7HJ3W9BJyGTmW8ht5mTjW8RJwlvCScFbwRPQSexk9zfQE8hJ5jfIW+ZJ4zfEE8I3whPB" +
			"E+xJ9zfsE+Y35hPjN+MT93sofZYy/HskfZMyfnsiMj97IXIoeRZ2aHIkeRN2ZHszdmJyIXZhZGhyNmzoZGRyM2zkdnNs4mRhbOFI6GR2WehI5GRzWeRs81ni" +
			"SOFZ4RHoSPYz6BHkSPMz5FnzM+IR4TPhEfYz9hHzM/N7FH2LMX57EjE/exFyFHkLdjR7G3YychF2MWQ0chtsdGQybHJkMWxxSHRkO1j0bHtY8khxWPEQ9Eh7" +
			"MfQQ8jHyEPEx8RD7Mft7CjC/ewlyCnYacgl2GWQabDpkGWw5SDpYekg5WHkQejD6EHkw+XsFcgV2DWQNbB1IHVg9cVB4rHxXcUh4pnFEeKNxQnFBYtBxbHi3" +
			"YshxZmLEcWNiwmLBRdBi7HF3Rchi5kXEYuNFwkXBC9BF7GL3C8hF5gvEReMLwgvBC+xF9wvmC+ML93mofNYa/HmkfNMafnmiGj95oXEoeJZzaHEkeJNzZHmz" +
			"c2JxIXNhYmhxNmboYmRxM2bkc3Nm4mJhZuFE6GJ2TehE5GJzTeRm803iROFN4QnoRPYb6AnkRPMb5E3zG+IJ4RvhCfYb9gnzG/N91Dr4XX590jp8XT990To+" +
			"Oh95lHzLGX57tH3bO34ZP3uyeZE7P3uxcRR4i3M0cRJ3dHu7cRF3cnMxd3FiNHEbZnRiMm70ZnJiMW7yZnFu8UR0YjtM9ERyXfRM8kRxXfJM8V3xCPREexn0" +
			"CPI79BnyCPE78hnxO/EI+xn7fco5fFy/fck5PjkfeYoYv3uaeYk5v3uZcQpzGnEJdzpzGXc5YhpmOmIZbnpmOW55RDpMekQ5XPpMeVz5CHoY+gh5OfoY+Tn5" +
			"fcU4vjifeYV7jXEFcw13HWINZh1uPUQdTD1cfQg9GH04/ThfcKh4VnCkeFNwonChYWhwtmFkcLNhYmFhQuhhdkLkYXNC4kLhBehC9gXkQvMF4gXhBfYF83jU" +
			"fGsNfnjSDT940XCUeEtxtHCScbJwkXGxYTRwm2N0YTJjcmExY3FCdGE7RvRCckbyQnFG8QT0QnsN9ATyDfIE8Q3xBPsN+3zqHXxOv3zpHT4dH3jKDL952njJ" +
			"Hb952XCKcZpwiXO6cZlzuWEaYzphGWd6YzlneUI6RnpCOU76RnlO+QR6DPoEeR36DPkd+T14Xr49PF6fPR49D3zlHL597T2+HJ89n3jFec173XCFcY1znXe9" +
			"YQ1jHWc9b31CHUY9Tn1e/QQ9DH0c/Ty8Xl88njyPHF883zxePE88L3BUcFJwUWC0cFtgsmCxQXRgu0FyQXEC9EF7AvIC8QL7eGoGv3hpcEpw2nBJcNlgmmG6" +
			"YJlhuUE6Q3pBOUN5AnoG+gJ5Bvl8dQ6+Dp94ZXjtcEVwzXHdYI1hnWO9QR1DPUd9Aj0GfQ79HrxPXx6eHo8OXx7fPrhfXj6cX08+jj6HHl4+3h5PPs8+XF8v" +
			"Pk4+Rx4vPm8+Lj4nPhdgWmBZQLpAuQF6AXlwbWBNYN1AnUG9AT0DfQdfD14PTx9cT68fTh9HDy8fbz9YX64/TF+nP0Y/Qx8uP24fJz9nPyxflz8mPyMfFz83" +
			"PxY/EwevD64Ppx+sT9cfph+jD5cftx+WH5NV8Gr8KeBU+Gp+KPBUfGo/KHhUPig8fWgt8Fb8fWQs+FZ+fWIsfFY/fWEsPnrofXYu/HrkfXMufnriLj964XXo" +
			"evZ15HrzdeJ14WvodfZr5HXza+Jr4Vfoa/ZX5GvzV+Il4FL4aX4k8FJ8aT8keFI+JDxSHyQefTQm+FN+fTImfFM/fTEmPiYfenR9Oyd+enInP3pxdPR6e3Ty" +
			"dPFp9HT7afJp8VP0aftT8lPxIvBRfGi/InhRPiI8UR8iHiIPfRojfFG/fRkjPiMfejojv3o5dHp0eWj6aPlR+lH5IXhQviE8UJ8hHiEPfQ0hviGfeh10PWh9" +
			"ILxQXyCeII8g3yBeIE8V4Er4ZX4U8Ep8ZT8UeEo+FDxKHxQefLQW+Et+fLIWfEs/fLEWPhYfeXR8uxd+eXIXP3lxcvR5e3LycvFl9HL7ZfJl8Uv0ZftL8kvx" +
			"WvBtfHa/NOBaeG0+NHBaPG0fNDhaHjQcWg80DhLwSXxkvzbwEnhJPjZ4Wz5JHzY8Eh42HhIPNg98mhN8Sb99unyZN3wTPn25Nz4THzcfeToTv3t6eTk3v3t5" +
			"cnp2+nJ5dvlk+m36ZPlt+Un6Sfky4Fl4bL4ycFk8bJ8yOFkeMhxZDzIOMgcReEi+M3gRPEifMzxZnzMeEQ8zD3yNEb59nTO+EZ8zn3kdez1yPXZ9ZH1s/Uj9" +
			"MXBYvGxfMThYnjEcWI8xDjEHELxIXzG8EJ4xnhCPMY8Q3zHfMLhYXjCcWE8wjjCHEF4w3hBPMM8wXFgvME4wRxAvMG8wLjAnCvBFfGK/CnhFPgo8RR8KHgoP" +
			"fFoLfEW/fFkLPgsfeLoLv3i5cXpxeWL6YvlF+kX5GuBNeGa+GnBNPGafGjhNHhocTQ8aDhoHCXhEvht4CTxEnxs8TZ8bHgkPGw98TQm+fN0bvgmfG594nXm9" +
			"cT1zfWJ9Zv1E/V1wbrx3XzpgXThunjowXRxujzoYXQ46DF0HOgYZcEy8Zl87cBk4TJ47OF2eTI87HBkOOw4ZBzsHCLxEXxm8CJ47vBmeCI87nhmPO48I3xnf" +
			"O985YFy4bl45MFycbk85GFyOOQxchzkGOQMYuExeObgYnExPOZxczzmOGIc5hwheGN4ITzneGM85zziwXFxuLziYXE44jFxHOIY4gxhcTC843BhOOM4YRzjH" +
			"CC8YbzjvOFhcLjhMXCc4RjhDGC44bhgnOGc4LFwXOCY4IxgXODc4FjgTBXhCvgU8Qp8FHgUPBb4Fn3hdcL1hfUL9DXBGvGNfDThGng0cRo8NDg0HBLxCXw28" +
			"BJ4NngSPDY8E3w3fHWBOuGdeHTBOnGdPHRhOjh0MTocdBh0DDLhGXh24DJxGTx2cDI4djgyHHYcEXgzeBE8d3gzPHc9esG9cd689IF6Yb049EF6Mb0c9CF6G" +
			"PQRegz0CHLBOXGcvPbAcmE5OPZhezk5HPYwchj2GHIM9gwxcRi8c3AxOPdwczgxHPc4cxz3HBC8MbxzvPe88oF5Yby48kF5Mbyc8iF5GPIReQzyCPIEcWE4u" +
			"PNgcTE4nPMxeZzzGHEM8wwwuHG4MJzzuHGc85zxQXixvFzxIXiY8RF4jPEI8QRwsThc8bBwmPGYcIzxjDBccNzx3PCheFjwkXhM8IjwhHBY8NhwTPDM8FF4L" +
			"PBI8ERwLPBsCvEFfAp4CjwLfBrhDXgacQ08GjgaHAl4G3gJPBs8OsEdcY68OmEdODoxHRw6GDoMGXEMvDtwGTg7OBkcOxwIvBm8O7x6gT1hnrh6QT0xnpx6I" +
			"T0YehE9DHoIegQ5YRy4e2A5MRycezE9nHsYOQx7DBi4ObgYnHu4OZx7nX1BvrHfXX0hvpl9Eb6NfQl9BHlBPLGeXPtAeSE8mPshfZk8jPsQeQj7CHkE+wQ4s" +
			"RxcebA4mPuweZg4jPuYeYz7jBhcONx53PvdfKG+WXyRvk18iXyEeKE8WPmgeJE8TPmRfMz5iHiE+YQ4WHjYOEz52HjM+c18Ub4tfEl8RHhRPCz40HhI+Mh4R" +
			"PjEOCx4bPjtfCl8JHgo+Gh4JPhkBXgFPA1xBrwNOA0cBLwNvB1hDrgdMQ6cHRgdDAy4HbgMnB2cPUEesY9cPSEemD0RHow9CD0EHLEOXD2xHtw9mByMPYwMX" +
			"BzcPd0+oZ9ZPpGfTT6JPoQ8oR5YfaE+2R5MfZA8iH2IPIR9hBxYPNgcTH3YPMx9zb9R362/Sb9FPlGfLX7RPkl+yT5FfsQ8UR4sfNA8SP3QfMg8RP3IfMT9x" +
			"BwsPGx87P3tvym/JT4pfmk+JX5kPCh8aDwk/Oh8ZPzlvxU+FX40PBR8NPx0BrgGnA6xB1wOmA6MBlwO3B6hD1gekQ9MHogehA5YHtgOTB7NH1GPrR9JH0QeU" +
			"Q8sPtEfbD7IHkQ+xA4sHmw+7Z+pn6UfKT9pHyU/ZB4oPmgeJH7oPmR+5Z+VHxU/NB4UPjR+dAdYB0wPUQesD0gPRAcsD20PqQ+kDygfaA8kH2WP1";
		#endregion //Constants

		#region Members

		/// <summary>
		/// The 17-module patterns of the codewords of the clusters 0, 3 and 6 (indexed by the row number modulo 3),
		/// the first module in the highest bit, a bar as 1.
		/// </summary>
		internal static readonly int[][] Clusters = CreateClusters();

		private List<int> codewords;
		private int compaction;
		private TextSubmode submode;

		#endregion //Members

		#region Properties

		/// <summary>
		/// Gets or sets the height of a row, in millimetres like the x-dimension.
		/// </summary>
		internal double YDimension
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the number of rows of the last symbol built.
		/// </summary>
		internal int CodeRowsNumber
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the number of data columns of the last symbol built.
		/// </summary>
		internal int CodeColumnsNumber
		{
			get;
			private set;
		}

		#endregion //Properties

		#region Methods

		#region Internal methods

		/// <summary>
		/// Builds the codewords of the symbol in reading order: the symbol length descriptor, the data, the pad codewords
		/// and the error correction codewords.
		/// </summary>
		/// <param name="data">The data to encode.</param>
		/// <param name="mode">The compaction mode; Unspecified chooses one for every segment of the data.</param>
		/// <param name="level">The error correction level; raised to the recommended minimum when asked.</param>
		/// <param name="useMinimumErrorCorrectionLevel">Whether the level is raised to the recommended minimum for the data.</param>
		/// <param name="size">The columns, rows or aspect ratio (height to width) of the symbol.</param>
		/// <param name="xDimension">The width of a module.</param>
		/// <returns>One character for every codeword.</returns>
		/// <exception cref="ArgumentException">The data cannot be encoded with these settings.</exception>
		internal string GenerateBarcodeMsg(string data, CompactionMode mode, ref Pdf417ErrorCorrectionLevel level, bool useMinimumErrorCorrectionLevel, SizeSettings size, double xDimension)
		{
			this.Compact(data, mode);

			// the symbol length descriptor is the first data codeword
			int dataCount = this.codewords.Count + 1;

			if (useMinimumErrorCorrectionLevel)
			{
				Pdf417ErrorCorrectionLevel minimum = dataCount <= 40 ? Pdf417ErrorCorrectionLevel.Level2 : dataCount <= 160 ? Pdf417ErrorCorrectionLevel.Level3 : dataCount <= 320 ? Pdf417ErrorCorrectionLevel.Level4 : Pdf417ErrorCorrectionLevel.Level5;

				if (level < minimum)
				{
					level = minimum;
				}
			}

			int ecCount = Pdf417Algorithm.GetErrorCorrectionCodewordCount((int)level);

			if (dataCount + ecCount > MaxCodewords)
			{
				throw new ArgumentException(SR.GetString("EncodingError"));
			}

			int rows;
			int columns;
			this.GetSize(dataCount + ecCount, size, xDimension, out rows, out columns);

			if (Pdf417Algorithm.IsRowsColumnsCombinationValid((byte)rows, (byte)columns, dataCount - 1, ecCount) == false)
			{
				throw new ArgumentException(SR.GetString("EncodingError"));
			}

			this.CodeRowsNumber = rows;
			this.CodeColumnsNumber = columns;

			int total = rows * columns;
			this.codewords.Insert(0, total - ecCount);

			while (this.codewords.Count < total - ecCount)
			{
				this.codewords.Add(Pdf417Algorithm.PadChar);
			}

			this.codewords.AddRange(GetErrorCorrectionCodewords(this.codewords, ecCount));

			StringBuilder msg = new StringBuilder(total);

			foreach (int codeword in this.codewords)
			{
				msg.Append((char)codeword);
			}

			return msg.ToString();
		}

		#endregion //Internal methods

		#region Private methods

		private static int[][] CreateClusters()
		{
			byte[] bytes = Convert.FromBase64String(PatternData);
			int[][] clusters = new int[3][];

			for (int cluster = 0; cluster < 3; cluster++)
			{
				clusters[cluster] = new int[Pdf417Algorithm.ModuloNumber];

				for (int i = 0; i < Pdf417Algorithm.ModuloNumber; i++)
				{
					int index = 2 * (cluster * Pdf417Algorithm.ModuloNumber + i);
					clusters[cluster][i] = 0x10000 | (bytes[index] << 9) | (bytes[index + 1] << 1);
				}
			}

			return clusters;
		}

		private void Compact(string data, CompactionMode mode)
		{
			this.codewords = new List<int>();

			// a symbol starts in text compaction, alpha sub-mode
			this.compaction = Pdf417Algorithm.TextMode;
			this.submode = TextSubmode.Alpha;

			switch (mode)
			{
				case CompactionMode.Text:
					foreach (char symbol in data)
					{
						if (IsText(symbol) == false)
						{
							throw new ArgumentException(SR.GetString("WrongCompactionMode").Replace("{0}", "Text"));
						}
					}

					this.AddText(data, 0, data.Length);
					break;
				case CompactionMode.Numeric:
					if (BarcodeAlgorithm.CountConsecutiveDigits(data, 0) != data.Length)
					{
						throw new ArgumentException(SR.GetString("WrongCompactionMode").Replace("{0}", "Numeric"));
					}

					this.AddNumeric(data, 0, data.Length);
					break;
				case CompactionMode.Byte:
					this.AddBytes(data, 0, data.Length);
					break;
				default:
					// the automatic compaction of ISO/IEC 15438: digits, then text, else bytes
					int position = 0;

					while (position < data.Length)
					{
						int count = BarcodeAlgorithm.CountConsecutiveDigits(data, position);

						if (count >= MinNumericCount)
						{
							this.AddNumeric(data, position, count);
						}
						else if ((count = CountText(data, position)) >= MinTextCount)
						{
							this.AddText(data, position, count);
						}
						else
						{
							count = CountBytes(data, position);
							this.AddBytes(data, position, count);
						}

						position += count;
					}

					break;
			}
		}

		private static bool IsText(char symbol)
		{
			return (symbol >= ' ' && symbol <= '~') || symbol == '\t' || symbol == '\n' || symbol == '\r';
		}

		// the text characters from the position on, up to a run of 13 digits or more
		private static int CountText(string data, int start)
		{
			int position = start;

			while (position < data.Length)
			{
				int digits = BarcodeAlgorithm.CountConsecutiveDigits(data, position);

				if (digits >= MinNumericCount)
				{
					break;
				}

				if (digits == 0 && IsText(data[position]) == false)
				{
					break;
				}

				position += Math.Max(digits, 1);
			}

			return position - start;
		}

		// the characters from the position on, up to a run of 13 digits or 5 text characters or more
		private static int CountBytes(string data, int start)
		{
			int position = start;

			while (position < data.Length && BarcodeAlgorithm.CountConsecutiveDigits(data, position) < MinNumericCount && CountText(data, position) < MinTextCount)
			{
				position++;
			}

			return position - start;
		}

		private void AddText(string data, int start, int count)
		{
			if (this.compaction != Pdf417Algorithm.TextMode)
			{
				this.codewords.Add(Pdf417Algorithm.TextMode);
				this.compaction = Pdf417Algorithm.TextMode;
				this.submode = TextSubmode.Alpha;
			}

			List<int> values = new List<int>();
			int position = start;

			// a latch leaves the character to the new sub-mode, a shift encodes it
			while (position < start + count)
			{
				char symbol = data[position];
				bool isSpace = symbol == ' ';
				bool isUpper = isSpace || (symbol >= 'A' && symbol <= 'Z');
				bool isLower = isSpace || (symbol >= 'a' && symbol <= 'z');
				bool isMixed = isSpace || Pdf417Algorithm.MixedValidChars.IndexOf(symbol) >= 0;

				switch (this.submode)
				{
					case TextSubmode.Alpha:
					case TextSubmode.Lower:
						if (this.submode == TextSubmode.Alpha ? isUpper : isLower)
						{
							values.Add(isSpace ? 26 : symbol - (isUpper ? 'A' : 'a'));
							position++;
						}
						else if (this.submode == TextSubmode.Lower && isUpper)
						{
							values.Add(Pdf417Algorithm.AlphabeticShift);
							values.Add(symbol - 'A');
							position++;
						}
						else if (isLower)
						{
							values.Add(Pdf417Algorithm.LowercaseLatch);
							this.submode = TextSubmode.Lower;
						}
						else if (isMixed)
						{
							values.Add(Pdf417Algorithm.MixedLatch);
							this.submode = TextSubmode.Mixed;
						}
						else
						{
							values.Add(Pdf417Algorithm.PunctuationShift);
							values.Add(Pdf417Algorithm.PunctuationSet[symbol]);
							position++;
						}

						break;
					case TextSubmode.Mixed:
						if (isMixed)
						{
							values.Add(Pdf417Algorithm.MixedSet[symbol]);
							position++;
						}
						else if (isUpper)
						{
							values.Add(Pdf417Algorithm.AlphanumericUppercaseLatch);
							this.submode = TextSubmode.Alpha;
						}
						else if (isLower)
						{
							values.Add(Pdf417Algorithm.LowercaseLatch);
							this.submode = TextSubmode.Lower;
						}
						else if (position + 1 < start + count && Pdf417Algorithm.PunctuationValidChars.IndexOf(data[position + 1]) >= 0)
						{
							values.Add(Pdf417Algorithm.PunctuationLatch);
							this.submode = TextSubmode.Punctuation;
						}
						else
						{
							values.Add(Pdf417Algorithm.PunctuationShift);
							values.Add(Pdf417Algorithm.PunctuationSet[symbol]);
							position++;
						}

						break;
					default:
						if (Pdf417Algorithm.PunctuationValidChars.IndexOf(symbol) >= 0)
						{
							values.Add(Pdf417Algorithm.PunctuationSet[symbol]);
							position++;
						}
						else
						{
							values.Add(Pdf417Algorithm.AlphanumericLatch);
							this.submode = TextSubmode.Alpha;
						}

						break;
				}
			}

			// an odd count is padded with 29, which in the punctuation sub-mode latches to alpha
			if (values.Count % 2 != 0)
			{
				values.Add(Pdf417Algorithm.PunctuationShift);

				if (this.submode == TextSubmode.Punctuation)
				{
					this.submode = TextSubmode.Alpha;
				}
			}

			for (int i = 0; i < values.Count; i += 2)
			{
				this.codewords.Add(30 * values[i] + values[i + 1]);
			}
		}

		private void AddNumeric(string data, int start, int count)
		{
			if (this.compaction != Pdf417Algorithm.NumericMode)
			{
				this.codewords.Add(Pdf417Algorithm.NumericMode);
				this.compaction = Pdf417Algorithm.NumericMode;
			}

			// every group of 44 digits at most, with a leading 1, in base 900
			for (int i = start; i < start + count; i += NumericGroupLength)
			{
				BigInteger value = BigInteger.Parse("1" + data.Substring(i, Math.Min(NumericGroupLength, start + count - i)), CultureInfo.InvariantCulture);
				int index = this.codewords.Count;

				while (value > 0)
				{
					this.codewords.Insert(index, (int)(value % 900));
					value /= 900;
				}
			}
		}

		private void AddBytes(string data, int start, int count)
		{
			// a single byte within text compaction is shifted
			if (count == 1 && this.compaction == Pdf417Algorithm.TextMode)
			{
				this.codewords.Add(Pdf417Algorithm.ByteShift);
				this.codewords.Add(data[start]);
				return;
			}

			this.codewords.Add(count % 6 == 0 ? Pdf417Algorithm.ByteMode6 : Pdf417Algorithm.ByteMode);
			this.compaction = Pdf417Algorithm.ByteMode;

			// every 6 bytes in base 900 as 5 codewords, the bytes left one codeword each
			int position = start;

			for (; position + 6 <= start + count; position += 6)
			{
				long value = 0;

				for (int i = 0; i < 6; i++)
				{
					value = value * 256 + data[position + i];
				}

				int index = this.codewords.Count;

				for (int i = 0; i < 5; i++)
				{
					this.codewords.Insert(index, (int)(value % 900));
					value /= 900;
				}
			}

			for (; position < start + count; position++)
			{
				this.codewords.Add(data[position]);
			}
		}

		private void GetSize(int count, SizeSettings size, double xDimension, out int rows, out int columns)
		{
			if (size.Rows.HasValue && size.Columns.HasValue)
			{
				rows = size.Rows.Value;
				columns = size.Columns.Value;
			}
			else if (size.Columns.HasValue)
			{
				// the rows needed, as many as may be when they are too many (the combination check then refuses them)
				columns = size.Columns.Value;
				rows = Math.Max(Pdf417Algorithm.MinRows, Math.Min((count + columns - 1) / columns, Math.Min(Pdf417Algorithm.MaxRows, MaxCodewords / columns)));
			}
			else if (size.Rows.HasValue)
			{
				rows = size.Rows.Value;
				columns = Math.Max(Pdf417Algorithm.MinCols, Math.Min((count + rows - 1) / rows, Math.Min(Pdf417Algorithm.MaxCols, MaxCodewords / rows)));
			}
			else
			{
				// the columns whose symbol, quiet zones included, comes nearest to the aspect ratio (height to width)
				double aspectRatio = size.AspectRatio ?? BarcodeAlgorithm.DefaultAspectRatio;
				double nearest = double.MaxValue;
				rows = 0;
				columns = 0;

				for (int c = Pdf417Algorithm.MinCols; c <= Pdf417Algorithm.MaxCols; c++)
				{
					int r = Math.Max(Pdf417Algorithm.MinRows, (count + c - 1) / c);

					if (r > Pdf417Algorithm.MaxRows || r * c > MaxCodewords)
					{
						continue;
					}

					double height = (r + 2 * Pdf417Algorithm.QuietVZone) * this.YDimension;
					double width = (Pdf417Algorithm.StartCodeLength + (c + 2) * Pdf417Algorithm.CharLength + Pdf417Algorithm.StopCodeLength + 2 * Pdf417Algorithm.QuietHZone) * xDimension;
					double distance = Math.Abs(Math.Log(height / width / aspectRatio));

					if (distance < nearest)
					{
						nearest = distance;
						rows = r;
						columns = c;
					}
				}
			}
		}

		// the Reed-Solomon codewords over GF(929) whose generator has the roots 3, 3^2 ... 3^count
		private static int[] GetErrorCorrectionCodewords(List<int> data, int count)
		{
			const int Modulo = Pdf417Algorithm.ModuloNumber;

			// the generator's coefficients, highest degree first, its leading 1 left out
			int[] generator = new int[count];
			int root = 1;

			for (int i = 0; i < count; i++)
			{
				root = root * 3 % Modulo;

				for (int j = i; j >= 0; j--)
				{
					generator[j] = (generator[j] + (Modulo - root) * (j == 0 ? 1 : generator[j - 1])) % Modulo;
				}
			}

			// the remainder of the data times x^count divided by the generator, negated
			int[] remainder = new int[count];

			foreach (int codeword in data)
			{
				int factor = (codeword + remainder[0]) % Modulo;

				for (int j = 0; j < count; j++)
				{
					remainder[j] = ((j + 1 < count ? remainder[j + 1] : 0) + Modulo - factor * generator[j] % Modulo) % Modulo;
				}
			}

			for (int j = 0; j < count; j++)
			{
				remainder[j] = (Modulo - remainder[j]) % Modulo;
			}

			return remainder;
		}

		#endregion //Private methods

		#endregion //Methods
	}
}
