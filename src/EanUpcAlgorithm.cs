using System.Collections.Generic;
namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Supports EAN/UPC/ISBN barcodes
	/// </summary>
	internal class EanUpcAlgorithm : BarcodeAlgorithm
	{
		#region Constants

		/// <summary>
		/// Indicates an odd index
		/// </summary>
		public const byte Odd = 0;
		/// <summary>
		/// Indicates an even index
		/// </summary>
		public const byte Even = 1;
		/// <summary>
		/// A string that contains the characters that are valid in UPC codes.
		/// </summary>
		public const string ValidUpcEanChars = "0123456789";

		#endregion Constants

		#region Fields

		/// <summary>
		/// Finder pattern used in the EAN/UPC specs
		/// </summary>
		public static byte[] FinderPattern = new byte[] { 1, 1, 1 };
		/// <summary>
		/// A center pattern used in the EAN/UPC specs
		/// </summary>
		public static byte[] MiddlePattern = new byte[] { 1, 1, 1, 1, 1 };
		/// <summary>
		/// Finder pattern used in UPC-E specs
		/// </summary>
		public static byte[] UpcEStopPattern = new byte[] { 1, 1, 1, 1, 1, 1 };

		public readonly static Dictionary<char, byte[]> UpcChars = new Dictionary<char, byte[]>();
		public readonly static Dictionary<char, byte[]> Parity13 = new Dictionary<char, byte[]>();
		public readonly static Dictionary<char, byte[]> ParityE = new Dictionary<char, byte[]>();

		#endregion // Fields

		#region Static Constructor

		static EanUpcAlgorithm()
		{
			// InitUpcStaticLayout
			UpcChars['0'] = new byte[] { 3, 2, 1, 1 };
			UpcChars['1'] = new byte[] { 2, 2, 2, 1 };
			UpcChars['2'] = new byte[] { 2, 1, 2, 2 };
			UpcChars['3'] = new byte[] { 1, 4, 1, 1 };
			UpcChars['4'] = new byte[] { 1, 1, 3, 2 };
			UpcChars['5'] = new byte[] { 1, 2, 3, 1 };
			UpcChars['6'] = new byte[] { 1, 1, 1, 4 };
			UpcChars['7'] = new byte[] { 1, 3, 1, 2 };
			UpcChars['8'] = new byte[] { 1, 2, 1, 3 };
			UpcChars['9'] = new byte[] { 3, 1, 1, 2 };

			// InitEan13Layout
			Parity13['0'] = new byte[] { 0, 0, 0, 0, 0, 0 };
			Parity13['1'] = new byte[] { 0, 0, 1, 0, 1, 1 };
			Parity13['2'] = new byte[] { 0, 0, 1, 1, 0, 1 };
			Parity13['3'] = new byte[] { 0, 0, 1, 1, 1, 0 };
			Parity13['4'] = new byte[] { 0, 1, 0, 0, 1, 1 };
			Parity13['5'] = new byte[] { 0, 1, 1, 0, 0, 1 };
			Parity13['6'] = new byte[] { 0, 1, 1, 1, 0, 0 };
			Parity13['7'] = new byte[] { 0, 1, 0, 1, 0, 1 };
			Parity13['8'] = new byte[] { 0, 1, 0, 1, 1, 0 };
			Parity13['9'] = new byte[] { 0, 1, 1, 0, 1, 0 };

			// InitUpcELayout
			ParityE['0'] = new byte[] { 1, 1, 1, 0, 0, 0 };
			ParityE['1'] = new byte[] { 1, 1, 0, 1, 0, 0 };
			ParityE['2'] = new byte[] { 1, 1, 0, 0, 1, 0 };
			ParityE['3'] = new byte[] { 1, 1, 0, 0, 0, 1 };
			ParityE['4'] = new byte[] { 1, 0, 1, 1, 0, 0 };
			ParityE['5'] = new byte[] { 1, 0, 0, 1, 1, 0 };
			ParityE['6'] = new byte[] { 1, 0, 0, 0, 1, 1 };
			ParityE['7'] = new byte[] { 1, 0, 1, 0, 1, 0 };
			ParityE['8'] = new byte[] { 1, 0, 1, 0, 0, 1 };
			ParityE['9'] = new byte[] { 1, 0, 0, 1, 0, 1 };
		}

		#endregion Static Constructor

		/// <summary>
		/// Converts a 7-digit UPC-E string (without check digit) into its equivalent UPC-A format without check digit.
		/// </summary>
		/// <param name="upcE">The 7-digit UPC-E format to be converted.</param>
		/// <returns>A string which indicates its 11-digit UPC-A conversion.</returns>
		public static string ConvertUpcEToUpcA(string upcE)
		{
			if (string.IsNullOrEmpty(upcE) || upcE.Length != 7)
				return string.Empty;

			//Keep the number system digit (front digit in UPC-E format) and remove it from upcE;
			string numberSystem = upcE.Substring(0, 1);
			upcE = upcE.Substring(1);

			string manufacturerCode;
			string productCode;

			if (upcE[5] == '0' || upcE[5] == '1' || upcE[5] == '2')
			{
				manufacturerCode = upcE[0].ToString() + upcE[1] + upcE[5] + "00";
				productCode = "00" + upcE[2] + upcE[3] + upcE[4];
			}
			else if (upcE[5] == '3')
			{
				manufacturerCode = upcE[0].ToString() + upcE[1] + upcE[2] + "00";
				productCode = "000" + upcE[3] + upcE[4];
			}
			else if (upcE[5] == '4')
			{
				manufacturerCode = upcE[0].ToString() + upcE[1] + upcE[2] + upcE[3] + "0";
				productCode = "0000" + upcE[4];
			}
			else
			{
				manufacturerCode = upcE[0].ToString() + upcE[1] + upcE[2] + upcE[3] + upcE[4];
				productCode = "0000" + upcE[5];
			}

			//We do not handle the check-digit because we do not need it at this point
			string upcA = numberSystem + manufacturerCode + productCode;
			return upcA;
		}
	}
}
