/*
 * Holds PDF417 limits, mode codewords and text-compaction tables, and checks error correction
 * counts, grid sizes and aspect ratios. The static constructor turns the mixed and punctuation
 * value tables into reverse lookups keyed by ASCII code. IsRowsColumnsCombinationValid combines
 * the range checks with a capacity check against the codeword counts.
 */
namespace Infragistics.Controls.Barcodes
{
    internal class Pdf417Algorithm
    {
        #region Constants

        public const int QuietHZone = 2;
        public const int QuietVZone = 2;
        public const byte MinCols = 1;
        public const byte MaxCols = 30;
        public const byte MinRows = 3;
        public const byte MaxRows = 90;
        public const double MinAspectRatio = 0.001;
        public const double MaxAspectRatio = 1000.0;
        public const int StartChar = 0x1FEA8;
        public const int StopChar = 0x3FA29;
        public const int StartCodeLength = 17;
        public const int CharLength = 17;
        public const int StopCodeLength = 18;
        internal const char PadChar = '΄';
        internal const int TextMode = 900;
        internal const int ByteMode6 = 924;
        internal const int ByteMode = 901;
        internal const int ByteShift = 913;
        internal const int NumericMode = 902;
        public const int AbsoluteMaxTextSize = 5420;
        public const int MaxDataCodewords = 926;
        internal const int MacroOptionalField = 923;
        internal const int MacroControlBlock = 928;
        internal const int MacroLastSegment = 922;
        /// <summary>
        /// Values repeat because the meaning of a text-compaction value depends on the active
        /// submode.
        /// </summary>
        internal const char PunctuationLatch = (char)25;
        internal const char LowercaseLatch = (char)27;
        internal const char AlphabeticShift = (char)27;
        internal const char MixedLatch = (char)28;
        internal const char AlphanumericUppercaseLatch = (char)28;
        internal const char PunctuationShift = (char)29;
        internal const int AlphanumericLatch = 29;
        /// <summary>
        /// PDF417 has 929 codeword values, so arithmetic on codewords is reduced by this modulus.
        /// </summary>
        internal const int ModuloNumber = 929;
        internal static string MixedValidChars = "0123456789&\r\t,:#-.$/+%*=^";
        internal static readonly byte[] MixedSet;

        /// <summary>
        /// Each index is the mixed-submode value for the ASCII code stored there; zero entries have
        /// no ASCII equivalent and are skipped when the reverse table is built.
        /// </summary>
        private static readonly byte[] TextMixedAscii = new byte[]
        {
            0x30,0x31,0x32,0x33,0x34,0x35,0x36,0x37,0x38,0x39,0x26,0x0D,0x09,0x2C,0x3A,
            0x23,0x2D,0x2E,0x24,0x2F,0x2B,0x25,0x2A,0x3D,0x5E,0x00, 0x20,0x00, 0x00, 0x00
        };
        internal static string PunctuationValidChars = ";<>@[\\]_`~!\r\t,:\n-.$/\"|*()?{}'";
        internal static readonly byte[] PunctuationSet;

        private static readonly byte[] TextPuncutationAscii = new byte[]
        {
            0x3B,0x3C,0x3E,0x40,0x5B,0x5C,0x5D,0x5F,0x60,0x7E,
            0x21,0x0D,0x09,0x2C,0x3A,0x0A,0x2D,0x2E,0x24,0x2F,
            0x22,0x7C,0x2A,0x28,0x29,0x3F,0x7B,0x7D,0x27,0x00
        };

        #endregion

        #region Constructors

        static Pdf417Algorithm()
        {
            PunctuationSet = new byte[128];
            // Writes each value's index at its ASCII slot, giving a lookup of value by character.
            // Slots never written stay 0, so a result of 0 matches both the first table entry and
            // any character missing from the table.
            for (byte i = 0; i < TextPuncutationAscii.Length; i++)
            {
                var ascii = TextPuncutationAscii[i];
                if (ascii > 0)
                    PunctuationSet[ascii] = i;
            }

            MixedSet = new byte[128];
            for (byte i = 0; i < TextMixedAscii.Length; i++)
            {
                var ascii = TextMixedAscii[i];
                if (ascii > 0)
                    MixedSet[ascii] = i;
            }
        }

        #endregion

        #region Methods

        public static int GetErrorCorrectionCodewordCount(int errorCorrectionLevel)
        {
            // Equals 2 to the power of level plus one: level 0 gives 2, level 8 gives 512.
            return 2 << errorCorrectionLevel;
        }

        public static bool IsColumnInRange(int cols)
        {
            return cols >= MinCols && cols <= MaxCols;
        }

        public static bool IsRowInRange(int rows)
        {
            return rows >= MinRows && rows <= MaxRows;
        }

        public static bool IsAspectRatioValid(double aspectRatio)
        {
            return aspectRatio >= MinAspectRatio && aspectRatio <= MaxAspectRatio;
        }

        /// <summary>
        /// Returns false when rows or columns are out of range, without the capacity check; a grid
        /// in range but too small throws ArgumentException.
        /// </summary>
        internal static bool IsRowsColumnsCombinationValid(byte rows, byte cols, int sourceCodewordsNumber,
            int errorCorrectionCodewordsNumber)
        {
            var validGeneralRowsCols = IsColumnInRange(cols) && IsRowInRange(rows);
            if (validGeneralRowsCols)
            {
                int total = cols * rows;
                // The extra one reserves room for the symbol length descriptor. With 3 rows and 2
                // columns (6 slots), 3 data and 2 error codewords just fit; 3 and 4 need 8 and
                // throw.
                if (total < (sourceCodewordsNumber + errorCorrectionCodewordsNumber + 1))
                {
                    string message = SR.GetString("PDF417InvalidRowsColumnsCombination");
                    message = message.Replace("{0}", rows.ToString());
                    message = message.Replace("{1}", cols.ToString());
                    System.ArgumentException exception = new System.ArgumentException(message);
                    throw exception;
                }
            }

            return validGeneralRowsCols;
        }

        #endregion
    }
}
