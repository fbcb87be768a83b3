using System.Collections.Generic;
using System.Windows;
#if DEBUG
#endif

namespace Infragistics.Controls.Barcodes
{
	internal class Interleaved2Of5Algorithm : BarcodeAlgorithm
	{
		public const string ValidI25Chars = "0123456789";
		public const int CharLength = 7;
		public static readonly Dictionary<int, byte[]> I25Chars;
		public static readonly byte[] StartPattern;
		public static readonly byte[] StopPattern;
		
		static Interleaved2Of5Algorithm()
		{
			StartPattern = new byte[] { 1, 1, 1, 1 };
			StopPattern = new byte[] { 2, 1, 1 };

			I25Chars = new Dictionary<int, byte[]>();
			I25Chars[0] = new byte[] { 1, 1, 2, 2, 1 };
			I25Chars[1] = new byte[] { 2, 1, 1, 1, 2 };
			I25Chars[2] = new byte[] { 1, 2, 1, 1, 2 };
			I25Chars[3] = new byte[] { 2, 2, 1, 1, 1 };
			I25Chars[4] = new byte[] { 1, 1, 2, 1, 2 };
			I25Chars[5] = new byte[] { 2, 1, 2, 1, 1 };
			I25Chars[6] = new byte[] { 1, 2, 2, 1, 1 };
			I25Chars[7] = new byte[] { 1, 1, 1, 2, 2 };
			I25Chars[8] = new byte[] { 2, 1, 1, 2, 1 };
			I25Chars[9] = new byte[] { 1, 2, 1, 2, 1 };

		}
	}
}
