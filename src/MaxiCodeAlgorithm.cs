/*
 * Turns a text message into the 144 six-bit codewords of a MaxiCode symbol, and holds two static
 * tables built once by the static constructor: a character-to-codeword table for code sets A to E,
 * and a module map giving the codeword bit each cell carries. GenerateEncodingData drives the
 * work. For Mode2 and Mode3 it first takes postal code, country and service class, either from a
 * header inside the message or from its arguments, and packs them into the primary message. Encode
 * then turns the remaining text into codewords, switching code sets with shift and latch codewords
 * and padding to 144. The result is split into primary (0–9) and secondary (20–143) parts, and
 * GenerateErrorCorrectionCodewords fills the check codewords in place. The postal fields are
 * instance state written by ExtractPrimaryData and read by CreatePrimaryMessage, so those two run
 * in that order on one instance; everything else is static.
 */
using System;
using System.Text;

namespace Infragistics.Controls.Barcodes
{
	///<summary>Represents the ISO/IEC Committee MaxiCode symbology barcode algorithm</summary>
	internal class MaxiCodeAlgorithm : BarcodeAlgorithm
	{
		#region Constants

		/// <summary>
		/// ModulesSequence is indexed [column][row]: there are ColumnCount (30) outer arrays, each
		/// RowCount (33) entries long.
		/// </summary>
		public const int RowCount = 33;
		public const int ColumnCount = 30;
		public const int MinCoutryNumber = 0;
		public const int MinServiceClass = 0;
		public const int MaxCountryNumber = 999;
		public const int MaxServiceClass = 999;
		public const int MinNumberOfSymbols = 1;
		public const int MaxNumberOfSymbols = 8;

		/// <summary>
		/// Length of every codeword buffer built here: indexes 0–9 hold primary data, 10–19 primary
		/// check codewords, and 20–143 the secondary part.
		/// </summary>
		private const int CodewordsNumber = 144;
		/// <summary>
		/// Code-set switch codewords share values: 63 serves both the latch from B to A and the
		/// latch to B, 59 both single shifts between A and B, and 60–62 both shift and lock-in for
		/// C, D and E. Their meaning depends on the current set and, for lock-in, on being written
		/// twice in a row, as EncodeAndLockInCDE does.
		/// </summary>
		private const int LatchBtoA = 63;
		private const int LatchCDEtoA = 58;
		private const int LatchToB = 63;				
		private const int ShiftBtoA = 59;
		private const int ShiftAtoB = 59;
		private const int ShiftC = 60;
		private const int ShiftD = 61;
		private const int ShiftE = 62;
		private const int LockInC = 60;
		private const int LockInD = 61;
		private const int LockInE = 62;
		private const int DoubleShiftA = 56;
		private const int TripleShiftA = 57;
		/// <summary>
		/// Prefix for a nine-digit run; Encode writes it followed by five codewords carrying the
		/// 30-bit value.
		/// </summary>
		private const int NumericShift = 31;
		/// <summary>
		/// Written after the data to fill the buffer; GenerateErrorCorrectionCodewords also
		/// requires every codeword beyond the chosen level's capacity to equal this value.
		/// </summary>
		private const int PadAB = 33;
		/// <summary>
		/// Returned by CharSet when the character has no row for the requested code set.
		/// </summary>
		private const int NotFound = -1;

		/// <summary>
		/// In ModulesSequence a positive entry is a 1-based bit number, -1 marks a fixed black
		/// cell, and 0 marks a fixed white cell or a cell no call assigns, since new int arrays
		/// start at zero.
		/// </summary>
		public const int BlackModule = -1;
		private const int WhiteModule = 0;

		public const double NominalPanelL = 25.5;
		
		#endregion Constants

		#region Static Members

		public static readonly string ValidMaxiCodeCharSet = BarcodeAlgorithm.AsciiChars;
		/// <summary>
		/// Rows of {character code, code set as 65–69, codeword}, ascending by character code;
		/// written once by LoadCodeSetsData and read by CharSet.
		/// </summary>
		private static int[][] codeSetsData;
		///<summary>Created from standard Appendix A.2 Layout of codeword in code symbols</summary>
		public static int[][] ModulesSequence;

		#endregion Static Members

		#region Members

		/// <summary>
		/// Postal fields set by ExtractPrimaryData or reset by ClearProperties, and packed by
		/// CreatePrimaryMessage.
		/// </summary>
		private bool _isUpsCarrierPrefixUsed;
		private string _postalCodeValue;
		private int _serviceClassValue;
		private int _countryValue;

		#region Properties

		/// <summary>
		/// Set by ExtractPrimaryData to show whether the message began with the seven-character
		/// header it looks for.
		/// </summary>
		public bool IsUpsCarrierPrefixUsed 
		{
			get { return _isUpsCarrierPrefixUsed; }
			set { _isUpsCarrierPrefixUsed = value;}
		}

		private string PostalCodeValue 
		{
			get { return _postalCodeValue; }
			set { _postalCodeValue = value; }
		}
		private int ServiceClassValue 
		{
			get { return _serviceClassValue; }
			set { _serviceClassValue = value; }
		}
		private int CountryValue 
		{
			get { return _countryValue; }
			set { _countryValue = value; }
		}

		#endregion Properties

		#endregion Members

		#region Constructors

		/// <summary>
		/// Builds both lookup tables once, before the type is first used; the two loads are
		/// independent of each other.
		/// </summary>
		static MaxiCodeAlgorithm()
		{

			LoadLayout();
			LoadCodeSetsData();
		}

		/// <summary>
		/// Builds 277 rows of {character code, code set, codeword}. CharSet compares the code-set
		/// number against the numeric value of its CodeSet argument. Rows are in ascending
		/// character order, and every code 0–255 has at least one row, some several (28 has five,
		/// one per set), so the first row for code c sits at index c or later. Rows built from a
		/// fresh three-element array with only the first two slots set carry codeword 0.
		/// </summary>
		private static void LoadCodeSetsData()
		{
			#region CodeSets data
			int[][] codeSetsData = new int[12][];
			int[] tempData = new int[10];
			codeSetsData = new int[277][];
						
				//Code Set E
				tempData = new int[3]; tempData[1] = 69; codeSetsData[0] = tempData;
				
				 // Control codes 1–13 have set E rows whose codeword equals the code.
				 codeSetsData[1] = new int[] { 1, 69, 1}; codeSetsData[2] = new int[] { 2, 69, 2}; codeSetsData[3] = new int[] { 3, 69, 3}; codeSetsData[4] = new int[] { 4, 69, 4}; codeSetsData[5] = new int[] { 5, 69, 5}; codeSetsData[6] = new int[] { 6, 69, 6}; codeSetsData[7] = new int[] { 7, 69, 7}; codeSetsData[8] = new int[] { 8, 69, 8}; 
				 codeSetsData[9] = new int[] { 9, 69, 9}; codeSetsData[10] = new int[] { 10, 69, 10}; codeSetsData[11] = new int[] { 11, 69, 11}; codeSetsData[12] = new int[] { 12, 69, 12}; codeSetsData[13] = new int[] { 13, 69, 13}; 

				//Code Set A
				tempData = new int[3]; tempData[0] = 13; tempData[1] = 65; codeSetsData[14] = tempData;

				 // Codes 14–26 continue in set E with codeword equal to the code; 27 and 28 get 30
				 // and 32.
				 codeSetsData[15] = new int[] { 14, 69, 14}; codeSetsData[16] = new int[] { 15, 69, 15}; codeSetsData[17] = new int[] { 16, 69, 16}; codeSetsData[18] = new int[] { 17, 69, 17}; codeSetsData[19] = new int[] { 18, 69, 18}; codeSetsData[20] = new int[] { 19, 69, 19}; codeSetsData[21] = new int[] { 20, 69, 20}; codeSetsData[22] = new int[] { 21, 69, 21}; codeSetsData[23] = new int[] { 22, 69, 22}; codeSetsData[24] = new int[] { 23, 69, 23}; codeSetsData[25] = new int[] { 24, 69, 24}; codeSetsData[26] = new int[] { 25, 69, 25}; codeSetsData[27] = new int[] { 26, 69, 26}; codeSetsData[28] = new int[] { 27, 69, 30}; codeSetsData[29] = new int[] { 28, 69, 32};
			                        
				//Code Set A
				 codeSetsData[30] = new int[] { 28, 65, 28};

				//Code Set B
				 codeSetsData[31] = new int[] { 28, 66, 28};

				//Code Set C
				 codeSetsData[32] = new int[] { 28, 67, 28};

				//Code Set D
				 codeSetsData[33] = new int[] { 28, 68, 28};

				//Code Set C
				 codeSetsData[34] = new int[] { 29, 67, 29};

				//Code Set D
				 codeSetsData[35] = new int[] { 29, 68, 29};

				//Code Set B
				 codeSetsData[36] = new int[] { 29, 66, 29};

				//Code Set A
				 codeSetsData[37] = new int[] { 29, 65, 29};

				//Code Set D
				 codeSetsData[38] = new int[] { 29, 68, 33};

				//Code Set C
				 codeSetsData[39] = new int[] { 30, 67, 30};

				//Code Set D
				 codeSetsData[40] = new int[] { 30, 68, 30};

				//Code Set B
				 codeSetsData[41] = new int[] { 30, 66, 30};

				//Code set E
				 codeSetsData[42] = new int[] { 30, 69, 34};

				//A
				 codeSetsData[43] = new int[] { 30, 65, 30}; 

				//Code set E
				 codeSetsData[44] = new int[] { 31, 69, 35};
                     
				//Code Set D
				 codeSetsData[45] = new int[] { 32, 68, 59};
				
				//CodeSet A
				 codeSetsData[46] = new int[] { 32, 65, 32};

				//Code Set E
				 codeSetsData[47] = new int[] { 32, 69, 59};

				//Code Set C
				 codeSetsData[48] = new int[] { 32, 67, 59};

				//Code set B
				 codeSetsData[49] = new int[] { 32, 66, 47};

				//Code set B
				 codeSetsData[50] = new int[] { 33, 66, 53};

				//Code Set A
				 codeSetsData[51] = new int[] { 34, 65, 34}; 
				 
				 // Set A rows for 35–44 keep the character code as the codeword.
				 codeSetsData[52] = new int[] { 35, 65, 35}; codeSetsData[53] = new int[] { 36, 65, 36};
				 codeSetsData[54] = new int[] { 37, 65, 37}; codeSetsData[55] = new int[] { 38, 65, 38}; codeSetsData[56] = new int[] { 39, 65, 39}; codeSetsData[57] = new int[] { 40, 65, 40}; 
				 codeSetsData[58] = new int[] { 41, 65, 41}; codeSetsData[59] = new int[] { 42, 65, 42}; codeSetsData[60] = new int[] { 43, 65, 43}; codeSetsData[61] = new int[] { 44, 65, 44};

				//Code Set B
				 codeSetsData[62] = new int[] { 44, 66, 48}; 

				//Code Set A
				 codeSetsData[63] = new int[] { 45, 65, 45};

				//Code Set B             
				 codeSetsData[64] = new int[] { 46, 66, 49}; 

				//Code Set A
				 codeSetsData[65] = new int[] { 46, 65, 46}; 

				//Code Set B
				 codeSetsData[66] = new int[] { 47, 66, 50}; 

				//Code Set A
				 codeSetsData[67] = new int[] { 47, 65, 47}; 

				//Code Set A
				 codeSetsData[68] = new int[] { 48, 65, 48};

				//Code Set A
				 codeSetsData[69] = new int[] { 49, 65, 49};

				//Code Set A
				 codeSetsData[70] = new int[] { 50, 65, 50};

				//Code Set A
				 codeSetsData[71] = new int[] { 51, 65, 51};

				//Code Set A
				 codeSetsData[72] = new int[] { 52, 65, 52};

				//Code Set A
				 codeSetsData[73] = new int[] { 53, 65, 53};

				//Code Set A
				 codeSetsData[74] = new int[] { 54, 65, 54};

				//Code Set A
				 codeSetsData[75] = new int[] { 55, 65, 55};

				//Code Set A
				 codeSetsData[76] = new int[] { 56, 65, DoubleShiftA }; 

				//Code Set A
				 codeSetsData[77] = new int[] { 57, 65, TripleShiftA }; 

				//Code Set A
				 codeSetsData[78] = new int[] { 58, 65, LatchCDEtoA};

				//To CodeSetB
				codeSetsData[79] = new int[] { 58, 66, 51};
			
				//Code set B
				 codeSetsData[80] = new int[] { 59, 66, 37};
				
				//Code Set B
				 codeSetsData[81] = new int[] { 60, 66, 38};

				//Code Set B
				 codeSetsData[82] = new int[] { 61, 66, 39};

				//Code Set B
				 codeSetsData[83] = new int[] { 62, 66, 40};

				//Code Set B
				 codeSetsData[84] = new int[] { 63, 66, 41};

				//Code set B
				 codeSetsData[85] = new int[] { 64, 66, 52};

				//Code Set A
				 codeSetsData[86] = new int[] { 65, 65, 1};

				 // Uppercase letters 65–90 become set A codewords 1–26.
				 codeSetsData[87] = new int[] { 66, 65, 2}; codeSetsData[88] = new int[] { 67, 65, 3}; 
				 codeSetsData[89] = new int[] { 68, 65, 4}; codeSetsData[90] = new int[] { 69, 65, 5}; codeSetsData[91] = new int[] { 70, 65, 6}; codeSetsData[92] = new int[] { 71, 65, 7}; codeSetsData[93] = new int[] { 72, 65, 8}; 
				 codeSetsData[94] = new int[] { 73, 65, 9}; codeSetsData[95] = new int[] { 74, 65, 10}; codeSetsData[96] = new int[] { 75, 65, 11}; codeSetsData[97] = new int[] { 76, 65, 12}; codeSetsData[98] = new int[] { 77, 65, 13}; codeSetsData[99] = new int[] { 78, 65, 14}; 
				 codeSetsData[100] = new int[] { 79, 65, 15}; codeSetsData[101] = new int[] { 80, 65, 16}; codeSetsData[102] = new int[] { 81, 65, 17}; codeSetsData[103] = new int[] { 82, 65, 18}; codeSetsData[104] = new int[] { 83, 65, 19}; codeSetsData[105] = new int[] { 84, 65, 20}; 
				 codeSetsData[106] = new int[] { 85, 65, 21}; codeSetsData[107] = new int[] { 86, 65, 22}; codeSetsData[108] = new int[] { 87, 65, 23}; codeSetsData[109] = new int[] { 88, 65, 24}; codeSetsData[110] = new int[] { 89, 65, 25}; 
				 codeSetsData[111] = new int[] { 90, 65, 26}; 

				//Code Set B
				 codeSetsData[112] = new int[] { 91, 66, 42};

				//Code Set B
				 codeSetsData[113] = new int[] { 92, 66, 43};

				 codeSetsData[114] = new int[] { 93, 66, 44};

				 codeSetsData[115] = new int[] { 94, 66, 45};

				 codeSetsData[116] = new int[] { 95, 66, 46};

				 tempData = new int[3]; tempData[0] = 96; tempData[1] = 66; codeSetsData[117] = tempData;
				 
				 // Lowercase letters 97–122 become set B codewords 1–26.
				 codeSetsData[118] = new int[]{ 97, 66, 1}; codeSetsData[119] = new int[]{ 98, 66, 2}; 
				 codeSetsData[120] = new int[]{ 99, 66, 3}; codeSetsData[121] = new int[] { 100, 66, 4}; codeSetsData[122] = new int[] { 101, 66, 5}; codeSetsData[123] = new int[] { 102, 66, 6}; codeSetsData[124] = new int[] { 103, 66, 7}; codeSetsData[125] = new int[] { 104, 66, 8}; 
				 codeSetsData[126] = new int[] { 105, 66, 9}; codeSetsData[127] = new int[] { 106, 66, 10}; codeSetsData[128] = new int[] { 107, 66, 11}; codeSetsData[129] = new int[] { 108, 66, 12}; codeSetsData[130] = new int[] { 109, 66, 13}; codeSetsData[131] = new int[] { 110, 66, 14}; 
				 codeSetsData[132] = new int[] { 111, 66, 15}; codeSetsData[133] = new int[] { 112, 66, 16}; codeSetsData[134] = new int[] { 113, 66, 17}; codeSetsData[135] = new int[] { 114, 66, 18}; codeSetsData[136] = new int[] { 115, 66, 19}; codeSetsData[137] = new int[] { 116, 66, 20}; 
				 codeSetsData[138] = new int[] { 117, 66, 21}; codeSetsData[139] = new int[] { 118, 66, 22}; codeSetsData[140] = new int[] { 119, 66, 23}; codeSetsData[141] = new int[] { 120, 66, 24}; codeSetsData[142] = new int[] { 121, 66, 25}; codeSetsData[143] = new int[] { 122, 66, 26}; 

				//Code set B
				 codeSetsData[144] = new int[] { 123, 66, 32}; codeSetsData[145] = new int[] { 124, 66, 54}; codeSetsData[146] = new int[] { 125, 66, 34}; codeSetsData[147] = new int[] { 126, 66, 35}; codeSetsData[148] = new int[] { 127, 66, 36};

				//Code set C
				 codeSetsData[149] = new int[] { 128, 67, 48}; codeSetsData[150] = new int[] { 129, 67, 49}; codeSetsData[151] = new int[] { 130, 67, 50}; codeSetsData[152] = new int[] { 131, 67, 51}; codeSetsData[153] = new int[] { 132, 67, 52}; codeSetsData[154] = new int[] { 133, 67, 53}; codeSetsData[155] = new int[] { 134, 67, 54}; codeSetsData[156] = new int[] { 135, 67, 55}; codeSetsData[157] = new int[] { 136, 67, 56}; codeSetsData[158] = new int[] { 137, 67, 57}; 

				//Code set D
				 codeSetsData[159] = new int[] { 138, 68, 47}; codeSetsData[160] = new int[] { 139, 68, 48}; codeSetsData[161] = new int[] { 140, 68, 49}; codeSetsData[162] = new int[] { 141, 68, 50}; codeSetsData[163] = new int[] { 142, 68, 51}; codeSetsData[164] = new int[] { 143, 68, 52}; codeSetsData[165] = new int[] { 144, 68, 53}; codeSetsData[166] = new int[] { 145, 68, 54}; codeSetsData[167] = new int[] { 146, 68, 55}; codeSetsData[168] = new int[] { 147, 68, 56}; codeSetsData[169] = new int[] { 148, 68, 57}; 

				//Code set E
				 codeSetsData[170] = new int[] { 149, 69, 48}; codeSetsData[171] = new int[] { 150, 69, 49}; codeSetsData[172] = new int[] { 151, 69, 50}; codeSetsData[173] = new int[] { 152, 69, 51}; codeSetsData[174] = new int[] { 153, 69, 52}; codeSetsData[175] = new int[] { 154, 69, 53}; codeSetsData[176] = new int[] { 155, 69, 54}; codeSetsData[177] = new int[] { 156, 69, 55}; codeSetsData[178] = new int[] { 157, 69, 56}; codeSetsData[179] = new int[] { 158, 69, 57}; 

				 // Codes 159–191 each have exactly one row, spread across sets C, D and E.
				 codeSetsData[180] = new int[] { 159, 69, 36}; codeSetsData[181] = new int[] { 160, 69, 37}; codeSetsData[182] = new int[] { 161, 68, 37}; codeSetsData[183] = new int[] { 162, 69, 38}; codeSetsData[184] = new int[] { 163, 69, 39}; codeSetsData[185] = new int[] { 164, 69, 40}; codeSetsData[186] = new int[] { 165, 69, 41}; codeSetsData[187] = new int[] { 166, 69, 42}; codeSetsData[188] = new int[] { 167, 69, 43}; codeSetsData[189] = new int[] { 168, 68, 38}; codeSetsData[190] = new int[] { 169, 69, 44}; codeSetsData[191] = new int[] { 170, 67, 37}; codeSetsData[192] = new int[] { 171, 68, 39}; codeSetsData[193] = new int[] { 172, 67, 38}; codeSetsData[194] = new int[] { 173, 69, 45}; codeSetsData[195] = new int[] { 174, 69, 46}; codeSetsData[196] = new int[] { 175, 68, 40}; codeSetsData[197] = new int[] { 176, 68, 41}; codeSetsData[198] = new int[] { 177, 67, 39}; codeSetsData[199] = new int[] { 178, 67, 40}; codeSetsData[200] = new int[] { 179, 67, 41}; codeSetsData[201] = new int[] { 180, 68, 42}; codeSetsData[202] = new int[] { 181, 67, 42}; codeSetsData[203] = new int[] { 182, 69, 47}; codeSetsData[204] = new int[] { 183, 68, 43}; codeSetsData[205] = new int[] { 184, 68, 44}; codeSetsData[206] = new int[] { 185, 67, 43}; codeSetsData[207] = new int[] { 186, 67, 44}; codeSetsData[208] = new int[] { 187, 68, 45}; codeSetsData[209] = new int[] { 188, 67, 45}; codeSetsData[210] = new int[] { 189, 67, 46}; codeSetsData[211] = new int[] { 190, 67, 47}; codeSetsData[212] = new int[] { 191, 68, 46};

				tempData = new int[3]; tempData[0] = 192; tempData[1] = 67; codeSetsData[213] = tempData;

				// Codes 193–218 become set C codewords 1–26.
				codeSetsData[214] = new int[] { 193, 67, 1}; codeSetsData[215] = new int[] { 194, 67, 2}; codeSetsData[216] = new int[] { 195, 67, 3}; codeSetsData[217] = new int[] { 196, 67, 4}; codeSetsData[218] = new int[] { 197, 67, 5}; codeSetsData[219] = new int[] { 198, 67, 6}; codeSetsData[220] = new int[] { 199, 67, 7}; codeSetsData[221] = new int[] { 200, 67, 8}; codeSetsData[222] = new int[] { 201, 67, 9}; codeSetsData[223] = new int[] { 202, 67, 10}; codeSetsData[224] = new int[] { 203, 67, 11}; codeSetsData[225] = new int[] { 204, 67, 12}; codeSetsData[226] = new int[] { 205, 67, 13}; codeSetsData[227] = new int[] { 206, 67, 14}; 
				codeSetsData[228] = new int[] { 207, 67, 15}; codeSetsData[229] = new int[] { 208, 67, 16}; codeSetsData[230] = new int[] { 209, 67, 17}; codeSetsData[231] = new int[] { 210, 67, 18}; codeSetsData[232] = new int[] { 211, 67, 19}; codeSetsData[233] = new int[] { 212, 67, 20}; codeSetsData[234] = new int[] { 213, 67, 21}; codeSetsData[235] = new int[] { 214, 67, 22}; codeSetsData[236] = new int[] { 215, 67, 23}; codeSetsData[237] = new int[] { 216, 67, 24}; codeSetsData[238] = new int[] { 217, 67, 25}; codeSetsData[239] = new int[] { 218, 67, 26}; 

				codeSetsData[240] = new int[] { 219, 67, 32}; codeSetsData[241] = new int[] { 220, 67, 33}; codeSetsData[242] = new int[] { 221, 67, 34}; codeSetsData[243] = new int[] { 222, 67, 35}; codeSetsData[244] = new int[] { 223, 67, 36};

				tempData = new int[3]; tempData[0] = 224; tempData[1] = 68; codeSetsData[245] = tempData;

				// Codes 225–250 become set D codewords 1–26.
				codeSetsData[246] = new int[] { 225, 68, 1}; codeSetsData[247] = new int[] { 226, 68, 2}; codeSetsData[248] = new int[] { 227, 68, 3}; codeSetsData[249] = new int[] { 228, 68, 4}; codeSetsData[250] = new int[] { 229, 68, 5}; codeSetsData[251] = new int[] { 230, 68, 6}; codeSetsData[252] = new int[] { 231, 68, 7}; codeSetsData[253] = new int[] { 232, 68, 8}; codeSetsData[254] = new int[] { 233, 68, 9}; codeSetsData[255] = new int[] { 234, 68, 10}; codeSetsData[256] = new int[] { 235, 68, 11}; codeSetsData[257] = new int[] { 236, 68, 12}; codeSetsData[258] = new int[] { 237, 68, 13}; codeSetsData[259] = new int[] { 238, 68, 14}; 
				codeSetsData[260] = new int[] { 239, 68, 15}; codeSetsData[261] = new int[] { 240, 68, 16}; codeSetsData[262] = new int[] { 241, 68, 17}; codeSetsData[263] = new int[] { 242, 68, 18}; codeSetsData[264] = new int[] { 243, 68, 19}; codeSetsData[265] = new int[] { 244, 68, 20}; codeSetsData[266] = new int[] { 245, 68, 21}; codeSetsData[267] = new int[] { 246, 68, 22}; codeSetsData[268] = new int[] { 247, 68, 23}; codeSetsData[269] = new int[] { 248, 68, 24}; codeSetsData[270] = new int[] { 249, 68, 25}; codeSetsData[271] = new int[] { 250, 68, 26};
				
				//Code sets D and C
				codeSetsData[272] = new int[] { 251, 68, 32}; codeSetsData[273] = new int[] { 252, 68, 33}; 

				//Code set D
				codeSetsData[274] = new int[] { 253, 68, 34}; 

				//Code set D
				codeSetsData[275] = new int[] { 254, 68, 35}; 

				//Code set D
				codeSetsData[276] = new int[] { 255, 68, 36};

			#endregion CodeSets data

			// Publishes the filled local array to the static field that CharSet reads; until here
			// the local of the same name shadows the field.
			MaxiCodeAlgorithm.codeSetsData = codeSetsData;
		}

		/// <summary>
		/// Codeword c's six bits are numbered 6(c-1)+1 to 6c, so codeword 144 ends at bit 864.
		/// Codewords 10–144 are placed as whole blocks by the helper calls. Codewords 1–9 are
		/// placed bit by bit in the single assignments at the end (values 1–54), around the fixed
		/// black and white cells set just before them.
		/// </summary>
		private static void LoadLayout()
		{
			ModulesSequence = new int[ColumnCount][];

			// Each CreateHexagonList call lays a band of consecutive codewords left to right, two
			// columns apiece. This first band places codewords 21 to 34 at x = 0, 2, …, 26 on rows
			// 0–2. Descending calls such as 48→34 place 48 down to 35.
			CreateHexagonList(21, 35, 0, 0); //pt initial  
			CreateHexagonList(48, 34, 0, 3); 
			CreateHexagonList(49, 63, 0, 6); 
			CreateHexagonList(69, 65, 0, 9); 
			CreateHexagonList(70, 73, 0, 12); 
			CreateHexagonList(81, 78, 0, 15); 
			CreateHexagonList(82, 85, 0, 18); 
			CreateHexagonList(94, 90, 0, 21); 
			CreateHexagonList(95, 109, 0, 24); 
			CreateHexagonList(122, 108, 0, 27); 
			CreateHexagonList(123, 137, 0, 30);  //pt final    

			// These bands start at column 22 and fill the right side of the rows whose left side
			// the short bands above covered. For example, 65→62 puts codewords 65, 64 and 63 at x
			// 22, 24 and 26.
			CreateHexagonList(65, 62, 22, 9); 
			CreateHexagonList(73, 76, 22, 12);
			CreateHexagonList(78, 75, 22, 15); 
			CreateHexagonList(85, 88, 22, 18); 
			CreateHexagonList(90, 87, 22, 21); 

			// Single codewords placed as 2×3 blocks near the center: (8, 9, 14) writes bits 79–84
			// of codeword 14 into columns 8–9, rows 9–11.
			CreateLayoutHexagonOddRow(8, 9, 14);
			CreateLayoutHexagonOddRow(8, 12, 10);
			CreateLayoutHexagonOddRow(6, 12, 18);
			CreateLayoutHexagonOddRow(8, 18, 11);
			CreateLayoutHexagonOddRow(6, 18, 17);
			CreateLayoutHexagonOddRow(8, 21, 13);

			CreateLayoutHexagonOddRow(20, 9, 19);
			CreateLayoutHexagonOddRow(20, 12, 15);
			CreateLayoutHexagonOddRow(20, 18, 16);
			CreateLayoutHexagonOddRow(20, 21, 20);
			
			CreateLayoutHexagonOddRow(18, 21, 12);

			// Codewords 137–144 run down columns 28–29 in four-row steps (rows 1–4, 5–8, …,
			// 29–32).
			CreateLayoutHexagonEvenRow(28, 1, 137);
			CreateLayoutHexagonEvenRow(28, 5, 138);
			CreateLayoutHexagonEvenRow(28, 9, 139);
			CreateLayoutHexagonEvenRow(28, 13, 140);
			CreateLayoutHexagonEvenRow(28, 17, 141);
			CreateLayoutHexagonEvenRow(28, 21, 142);
			CreateLayoutHexagonEvenRow(28, 25, 143);
			CreateLayoutHexagonEvenRow(28, 29, 144);			

			// Cells the calls above don't reach: the top cells of columns 28 and 29 become black,
			// and the assignments that follow set fixed black and white cells in the middle area.
			// Each assignment overwrites whatever an earlier call left in that cell.
			ModulesSequence[28][0] = BlackModule;
			ModulesSequence[29][0] = BlackModule;
			
			ModulesSequence[10][9] = BlackModule;
			ModulesSequence[11][9] = BlackModule; 
			ModulesSequence[11][10] = BlackModule;
			ModulesSequence[17][9] = WhiteModule;
			ModulesSequence[17][9] = WhiteModule;
			ModulesSequence[18][10] = WhiteModule;
			ModulesSequence[7][15] = BlackModule;
			ModulesSequence[7][16] = WhiteModule;
			ModulesSequence[8][16] = BlackModule;
			ModulesSequence[20][16] = BlackModule;
			ModulesSequence[21][16] = WhiteModule;
			ModulesSequence[20][17] = BlackModule;
			ModulesSequence[10][22] = BlackModule;
			ModulesSequence[11][22] = WhiteModule;
			ModulesSequence[10][23] = BlackModule;
			ModulesSequence[17][22] = BlackModule;
			ModulesSequence[16][23] = WhiteModule;
			ModulesSequence[17][23] = BlackModule;

			// Bits of codewords 1–9 placed one at a time; each value 1–54 appears exactly once.
			// For example, 14 and 13 are the second and first bits of codeword 3.
			ModulesSequence[12][9] = 14;
			ModulesSequence[13][9] = 13;
			ModulesSequence[14][9] = 38;
			ModulesSequence[15][9] = 37;
			ModulesSequence[16][9] = 3;
			ModulesSequence[18][9] = 45;
			ModulesSequence[19][9] = 44;
			ModulesSequence[10][10] = 41;
			ModulesSequence[12][10] = 16;
			ModulesSequence[13][10] = 15;
			ModulesSequence[14][10] = 40;
			ModulesSequence[15][10] = 39;
			ModulesSequence[16][10] = 4;
			ModulesSequence[19][10] = 46;
			ModulesSequence[10][11] = 42;
			ModulesSequence[16][11] = 6;
			ModulesSequence[17][11] = 5;
			ModulesSequence[18][11] = 48;
			ModulesSequence[19][11] = 47;
			ModulesSequence[10][12] = 17;
			ModulesSequence[18][12] = 21;
			ModulesSequence[19][12] = 20;
			ModulesSequence[18][13] = 23;
			ModulesSequence[19][13] = 22;
			ModulesSequence[19][14] = 24;
			ModulesSequence[6][15] = 49;
			ModulesSequence[8][15] = 31;
			ModulesSequence[19][15] = 1;
			ModulesSequence[20][15] = 54;
			ModulesSequence[21][15] = 53;
			ModulesSequence[6][16] = 50; 
			ModulesSequence[6][17] = 52;
			ModulesSequence[7][17] = 51;
			ModulesSequence[8][17] = 32;
			ModulesSequence[19][17] = 2;
			ModulesSequence[21][17] = 43;
			ModulesSequence[19][18] = 27;
			ModulesSequence[18][19] = 29;
			ModulesSequence[19][19] = 28;
			ModulesSequence[10][20] = 18;
			ModulesSequence[18][20] = 19;
			ModulesSequence[19][20] = 30;
			ModulesSequence[10][21] = 33;
			ModulesSequence[17][21] = 11;
			ModulesSequence[12][22] = 8;
			ModulesSequence[13][22] = 7;
			ModulesSequence[14][22] = 36;
			ModulesSequence[15][22] = 35;
			ModulesSequence[16][22] = 12;
			ModulesSequence[11][23] = 34;
			ModulesSequence[12][23] = 10;
			ModulesSequence[13][23] = 9;
			ModulesSequence[14][23] = 26;
			ModulesSequence[15][23] = 25;
		}

		/// <summary>
		/// Places codewords start, start±1, … up to but not including end, each as a 2×3 block at
		/// columns x, x+2, x+4, … and rows y to y+2. Example: (69, 65, 0, 9) places 69, 68, 67 and
		/// 66 at x 0, 2, 4 and 6. Equal start and end place nothing, and x is a local copy, so the
		/// caller's value is unchanged.
		/// </summary>
		private static void CreateHexagonList(int start, int end, int x, int y)
		{
			int i = start;
			int step = 1;
			if (end < start)
				step = -1;
			while (i != end)
			{
				CreateLayoutHexagonOddRow(x, y, i);
				x = x + 2;
				i = i + step;
			}

		}

		/// <summary>
		/// Writes codeword c's six bit numbers into columns x and x+1, rows y to y+2, with the even
		/// bit on the left in each row. For c = 21 (startVal 120) the top row gets 122 and 121, the
		/// middle 124 and 123, and the bottom 126 and 125. Columns x and x+1 are allocated first if
		/// needed.
		/// </summary>
		private static void CreateLayoutHexagonOddRow(int x, int y, int c)
		{
			int startVal = (c - 1) * 6;
			CheckRowLayoutInitialization(x);
			CheckRowLayoutInitialization(x + 1);
			ModulesSequence[x][y] = startVal + 2;
			ModulesSequence[x + 1][y] = startVal + 1;
			ModulesSequence[x][y + 1] = startVal + 4;
			ModulesSequence[x + 1][y + 1] = startVal + 3;
			ModulesSequence[x][y + 2] = startVal + 6;
			ModulesSequence[x + 1][y + 2] = startVal + 5;
		}

		/// <summary>
		/// Writes codeword c's bits into a 2×4 area staggered between two columns. Bits 1, 3, 4 and
		/// 6 go down column x at rows y to y+3; bits 2 and 5 go into column x+1 at rows y+1 and
		/// y+3, and rows y and y+2 of that column are left alone. For c = 144 at (28, 29), column
		/// 28 gets 859, 861, 862 and 864 on rows 29–32, and column 29 gets 860 and 863 on rows 30
		/// and 32.
		/// </summary>
		private static void CreateLayoutHexagonEvenRow(int x, int y, int c)
		{
			int startVal = (c - 1) * 6;
			CheckRowLayoutInitialization(x);
			CheckRowLayoutInitialization(x+1);
			ModulesSequence[x][y] = startVal + 1;
			ModulesSequence[x + 1][y + 1] = startVal + 2;
			ModulesSequence[x][y + 1] = startVal + 3;
			ModulesSequence[x][y + 2] = startVal + 4;
			ModulesSequence[x + 1][y + 3] = startVal + 5;
			ModulesSequence[x][y + 3] = startVal + 6;
		}

		/// <summary>
		/// Allocates a column of RowCount entries on first touch, all zero, so its untouched cells
		/// read as WhiteModule. LoadLayout touches all 30 columns: 0–27 through the first band and
		/// 28–29 through the even-row calls.
		/// </summary>
		private static void CheckRowLayoutInitialization(int x)
		{
			if (ModulesSequence[x] == null)
			{
				ModulesSequence[x] = new int[RowCount];
			}
		}

		#endregion Constructors

		#region Methods

		#region Public Members

		/// <summary>
		/// Resets the prefix flag and the postal fields. ExtractPrimaryData appends parsed
		/// characters onto the current field values, so this reset is what makes a prefixed message
		/// parse from empty fields.
		/// </summary>
		public void ClearProperties()
		{
			IsUpsCarrierPrefixUsed = false;
			CountryValue = MinCoutryNumber;
			PostalCodeValue = string.Empty;
			ServiceClassValue = MinServiceClass;
		}

		/// <summary>
		/// Returns the 144 codewords with check codewords filled, or null when Mode2/Mode3
		/// extraction leaves no text. Bytes 20–143 take the next 124 encoded codewords, and 10–19
		/// are filled by the error correction step. Field and capacity problems surface as
		/// ArgumentException.
		/// </summary>
		public byte[] GenerateEncodingData(string dataStr, ModeIndicator mode, MaxiCodeErrorCorrectionLevel errorCorrectionLevel, string postalCodeDP, int serviceCodeDP, int countryDP)
		{
			// Starts all zero; in a mode that neither builds a primary message nor reaches the
			// mode ≥ 4 branch, bytes 0–9 stay zero going into error correction.
			byte[] primaryMessage = new byte[20];

			if (mode == ModeIndicator.Mode2 || mode == ModeIndicator.Mode3)
			{
				// Replaces the text with what is left once the header's postal fields are cut out,
				// and sets the instance fields that CreatePrimaryMessage packs next.
				dataStr = ExtractPrimaryData(dataStr, mode, postalCodeDP, serviceCodeDP, countryDP);
				if (string.IsNullOrEmpty(dataStr))
					return null;
				primaryMessage = CreatePrimaryMessage(mode);
				if(primaryMessage == null)
					return null;
			}

			byte[] encoded = Encode(dataStr);
			if (encoded == null)
			{
				string error = SR.GetString("EncodingError");
				ArgumentException ex = new ArgumentException(error);
				throw ex;
			}

			// For mode values 4 and above, the first nine encoded codewords become primary bytes
			// 1–9 behind the mode byte, and the stream moves down nine places so that index 0
			// holds its tenth codeword. Indexes 135–143 keep their old values, but only 0–123 are
			// copied on.
			if ((int)mode >= 4)
			{
				for (int i = 0; i < 9; i++)
				{
					primaryMessage[i + 1] = encoded[i];
				}
				primaryMessage[0] = (byte)mode;

				for (int i = 9; i < CodewordsNumber; i++)
				{
					encoded[i - 9] = encoded[i];
				}
			}

			// Assembles the final layout: 0–9 primary data, 10–19 left zero for the primary check
			// codewords, and 20–143 secondary data; encoded codewords beyond index 123 are not
			// copied.
			byte[] data = new byte[CodewordsNumber];
			for (int i = 0; i < 10; i++)
			{
				data[i] = primaryMessage[i];
			}

			for (int i = 20; i < CodewordsNumber; i++)
			{
				data[i] = encoded[i - 20];
			}

			// Fills the check codewords in place, and throws if data reaches past what the chosen
			// level can hold.
			GenerateErrorCorrectionCodewords(data, errorCorrectionLevel);
						
			return data;
		}

		#endregion Public Members

		#region Private Members

		#region ExtractPrimaryData

		/// <summary>
		/// Handles text that starts with the seven-character header ("[)&gt;", RS, "01", GS) and is
		/// at least 9 characters long. It reads GS-separated fields from index 9 on: the postal
		/// code, then country digits, then service class digits, stopping at the third GS. The
		/// returned text keeps its first nine characters and continues after that GS. Without the
		/// header, the three fields come from the arguments and the text is returned unchanged.
		/// </summary>
		private string ExtractPrimaryData(string data, ModeIndicator mode, string postalCodePropValue, int serviceClasPropValue, int countryPropValue)
		{
			int startIndex = 0;
			string header = "[)>" + Convert.ToChar(30).ToString() + "01" + Convert.ToChar(29).ToString();
			string error = String.Empty;
			
			// The comparison uses the current culture rather than ordinal rules. The two
			// characters after the header (indexes 7 and 8) are kept but not parsed.
			if (data.Length >= 9 && string.Compare(data.Substring(0, 7) , header, System.StringComparison.CurrentCulture) ==0) 
			{
				IsUpsCarrierPrefixUsed = true;
				startIndex = 9;
			}
			else
			{
				IsUpsCarrierPrefixUsed = false;
			}
			
			if (IsUpsCarrierPrefixUsed)
			{
                // i lives outside the loop so that, after the break, it still points at the third
                // GS and the cut below can start just after it.
                int shiftsCounter = 0;
				int i = startIndex;
				// With no GS anywhere in the text, the counter stays 0 and the check below throws.
				if (data.Contains(Convert.ToChar(29).ToString()))
				{					
					for(; i < data.Length; i++)
					{
						if (data[i] == 29)
						{
							shiftsCounter++;
						}
						else
						{
							// Worked example: "12345" GS "840" GS "001" GS gives postal "12345".
							// Country, starting from 0, goes 8, 84, 840, and service class goes 0,
							// 0, 1, because each step parses the old value's digits with the new
							// digit appended.
							switch(shiftsCounter)
							{
								case 0:
									PostalCodeValue += data[i];
									break;
								case 1:
									try
									{
										// A non-digit or a number too large for int makes
										// int.Parse throw; the catch turns either case into an
										// ArgumentException with the CountryError text.
										CountryValue = int.Parse(CountryValue.ToString(CultureInfoHelper.CultureToUse) + data[i], CultureInfoHelper.CultureToUse);								
									}
									catch
									{
										error = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("CountryError"));
										throw new ArgumentException(error);
									}
									break;
								case 2:
									try
									{
										ServiceClassValue = int.Parse(ServiceClassValue.ToString(CultureInfoHelper.CultureToUse) + data[i], CultureInfoHelper.CultureToUse);							
									}
									catch
									{
										error = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("ServiceClassError"));
										throw new ArgumentException(error);
									}
									break;
							}
						}
						// Stops at the third GS; any later GS characters belong to the remaining
						// message.
						if (shiftsCounter == 3)
							break;
					}
				}
				// All three separators must be present, and each field must pass the mode's
				// checks: length and characters for the postal code, 0–999 for the two numbers.
				if (shiftsCounter != 3 ||
					!IsPostalCodeValid(PostalCodeValue, mode) ||
					!IsServiceClassValid(ServiceClassValue, mode) ||
					!IsCountryValid(CountryValue, mode))
				{
					error = SR.GetString("PrimaryMessageError");
					throw new ArgumentException(error);
				}
				// Example: header, "96", "12345" GS "840" GS "001" GS "abc" becomes the first nine
				// characters followed by "abc".
				if (i < data.Length)
				{ 
					data = data.Substring(0, startIndex) + data.Substring(i + 1);
				}
				else
				{
					data = data.Substring(0, startIndex);
				}
				return data;
			}
			// Without the header, the caller's values are taken as they are; of these, only the
			// postal code is checked later, in CreatePrimaryMessage.
			PostalCodeValue = postalCodePropValue;
			ServiceClassValue = serviceClasPropValue;
			CountryValue = countryPropValue;

			return data;
		}

		#endregion ExtractPrimaryData

		#region CreatePrimaryMessage

		/// <summary>
		/// Packs mode, postal code, country and service class into ten six-bit codewords in a
		/// 20-byte array whose bytes 10–19 stay zero. Mode2 stores the postal code as a number plus
		/// its length, while Mode3 stores six set-A codewords. Both put the country in 10 bits
		/// across bytes 6–8 and the service class in 10 bits across bytes 8–9. Any other mode gets
		/// an all-zero array.
		/// </summary>
		private byte[] CreatePrimaryMessage(ModeIndicator mode)
		{
			if (PostalCodeValue == null)
				PostalCodeValue = string.Empty;

			// An empty postal code counts as numeric, so Mode2 accepts it and stores value 0 with
			// length 0.
			bool isNumeric = string.IsNullOrEmpty(PostalCodeValue) || 
				BarcodeAlgorithm.AreCharsValid(PostalCodeValue, NumericChars);

			// Mode3 only limits the length here; its characters are looked up in set A below.
			if ((mode == ModeIndicator.Mode2 && (!isNumeric || PostalCodeValue.Length > 9))
				|| (mode == ModeIndicator.Mode3 && PostalCodeValue.Length > 6))
			{
				string error = SR.GetString("InvalidPostalCode");
				ArgumentException ex = new ArgumentException(error);
				throw ex;
			}

			byte[] message = new byte[20];

			if(mode == ModeIndicator.Mode3)
			{
				// Right-padding makes every Mode3 postal code exactly six characters long; "AB1"
				// becomes "AB1" plus three spaces.
				PostalCodeValue = PostalCodeValue.PadRight(6, ' ');
				int zipCodeBase32 = 0;
				int char1idx = CharSet(PostalCodeValue[0], CodeSet.A);
				int lastCharBits = 0;

				// Six 6-bit characters need 36 bits, more than an int holds. The first character's
				// low two bits go to bits 30–31 of zipCodeBase32 and its high four bits to
				// lastCharBits. Characters 2–6 fill bits 24–29, 18–23, 12–17, 6–11 and 0–5.
				if(PostalCodeValue.Length == 6)
				{
					lastCharBits = (char1idx & 60) >> 2; 
					zipCodeBase32 |= (char1idx & 3) << 30;
				}
				else
				{
					zipCodeBase32 |= char1idx << (PostalCodeValue.Length - 1)* 6;
				}

				for(int i = 1; i < PostalCodeValue.Length; i++)
				{
					int charIdx = CharSet(PostalCodeValue[i], CodeSet.A);
					zipCodeBase32 |= charIdx << (PostalCodeValue.Length - i - 1)* 6;
				}
				
				// Each byte holds six bits. Byte 0 carries zip bits 0–1 in its bits 4–5, above the
				// 4-bit mode, and bytes 1–5 carry zip bits 2–7, 8–13, 14–19, 20–25 and 26–31.
				message[0] = (byte)(((zipCodeBase32 & 0x0000000001) << 4) | 
					((zipCodeBase32 & 0x0000000002) << 4) | ((int)mode & 0x000F));

				message[1] = (byte)((zipCodeBase32 & 0x00000000FC) >> 2);
				message[2] = (byte)((zipCodeBase32 & 0x0000003F00) >> 8);
				message[3] = (byte)((zipCodeBase32 & 0x00000FC000) >> 14);
				message[4] = (byte)((zipCodeBase32 & 0x0003F00000) >> 20);
				message[5] = (byte)((zipCodeBase32 & 0xFC000000) >> 26);
				// Byte 6 joins the first character's high four bits with country bits 0–1, and
				// byte 7 holds country bits 2–7. Byte 8 holds country bits 8–9 plus service class
				// bits 0–3, and byte 9 service class bits 4–9. For country 840 and service class
				// 1, byte 6 gets 0 in its top bits, byte 7 is 18, byte 8 is 3 | 4 = 7, and byte 9
				// is 0.
				message[6] = (byte)((lastCharBits & 0x0F) | ((CountryValue & 0x0003) << 4));

				message[7] = (byte)((CountryValue & 0x00FC) >> 2);
				message[8] = (byte)(((CountryValue & 0x0300) >> 8) | ((ServiceClassValue & 0x000F) << 2));

				message[9] = (byte)((ServiceClassValue & 0x03F0) >> 4);			
			}

			if(mode == ModeIndicator.Mode2)
			{
				// Nine digits are at most 999,999,999, which fits the 30 bits packed below.
				// Leading zeros vanish from the value, so the length is packed as well: "00123"
				// stores 123 and length 5.
				int postalCode = 0;
				try
				{
					postalCode = string.IsNullOrEmpty(PostalCodeValue) ? 0 : int.Parse(PostalCodeValue, CultureInfoHelper.CultureToUse);
				}
				catch
				{
					string error = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("InvalidPostalCode"));
					ArgumentException ex = new ArgumentException(error);
					throw ex;
				}

				// For "12345" (binary 11 0000 0011 1001), byte 0 is 16 plus the mode bits, byte 1
				// is 14 and byte 2 is 48. Bytes 3–4 are 0, byte 5 is 16 from length bits 0–1, and
				// byte 6 is 1 from length bits 2–5, with country bits 0–1 above it.
				message[0] = (byte)(((postalCode & 0x0000000001) << 4) | 
					((postalCode & 0x0000000002) << 4) | ((int)mode & 0x000F));

				message[1] = (byte)((postalCode & 0x00000000FC) >> 2);
				message[2] = (byte)((postalCode & 0x0000003F00) >> 8);
				message[3] = (byte)((postalCode & 0x00000FC000) >> 14);
				message[4] = (byte)((postalCode & 0x0003F00000) >> 20);
				message[5] = (byte)((((postalCode & 0x3C000000) >> 26) & 0x0000000F) | ((PostalCodeValue.Length & 0x03) << 4));
				message[6] = (byte)((((PostalCodeValue.Length & 0x3C) >> 2)) | ((CountryValue & 0x0003) << 4));

				message[7] = (byte)((CountryValue & 0x00FC) >> 2);
				message[8] = (byte)(((CountryValue & 0x0300) >> 8) | ((ServiceClassValue & 0x000F) << 2));

				message[9] = (byte)((ServiceClassValue & 0x03F0) >> 4);						
			}

			return message;
		}
		#endregion CreatePrimaryMessage

		#region Encode

		/// <summary>
		/// Each pass looks at the characters at start and, given the current code set, writes one
		/// or more codewords and advances start. It stops when the text is used up or 144 codewords
		/// are written, then pads the rest. Text still unencoded when the buffer fills is dropped
		/// here; a full buffer has no padding at its end, which the capacity check in
		/// GenerateErrorCorrectionCodewords looks for.
		/// </summary>
		private static byte[] Encode(string data)
		{
			byte[] buffer = new byte[CodewordsNumber];
			int bi = 0;
			int start = 0;
			int length = data.Length;
			
			CodeSet currentSet = CodeSet.A;

			while (start < length && bi < CodewordsNumber)
			{
				bool alreadyEncoded = false;

				// A run of nine digits takes precedence over any code set: six codewords for nine
				// characters, e.g. 123456789 becomes 31, 7, 22, 60, 52, 21.
				if (IsNumericEncodable(start, data))
				{
					int value = int.Parse(data.Substring(start, 9),CultureInfoHelper.CultureToUse);
					byte[] NumericCode = Encode9Digits(value);
					
					if(NumericCode == null)
					{
						return null;
					}
					
					buffer[bi++] = NumericShift;
					for (int i = 0; i < 5; ++i)
						buffer[bi++] = NumericCode[i];

					alreadyEncoded = true;
					start += 9;
				}

                // Order matters here: a routine that changes currentSet also sets alreadyEncoded,
                // so the blocks for the new set are skipped in the same pass.
                if (currentSet == CodeSet.B && !alreadyEncoded)
                    EncodeFromCodeSetB(data, buffer, ref bi, ref start, ref currentSet, ref alreadyEncoded);

				if (currentSet == CodeSet.A && !alreadyEncoded)
					EncodeFromCodeSetA(data, buffer, ref bi, ref start, ref currentSet, ref alreadyEncoded);

				// Still unencoded while in A or B means the character is in neither set, so it is
				// shifted or locked into C, D or E. Set values up to CodeSet.B are treated as A/B,
				// and values above as C, D and E.
				if (currentSet <= CodeSet.B && !alreadyEncoded)
					EncodeAndLockInCDE(data, buffer, ref bi, ref start, ref currentSet, ref alreadyEncoded);

				// In C, D or E the order is: latch back to A or B if the character lives there;
				// else stay in or move among C, D and E when two characters fit one set; else
				// shift for a single character.
				if (currentSet > CodeSet.B && !alreadyEncoded)
				{
					if(!alreadyEncoded)
						EncodeCDEtoAB(data, buffer, ref bi, ref start, ref currentSet, ref alreadyEncoded);

					if(!alreadyEncoded)
						EncodeFromCDE(data, buffer, ref bi, ref start, ref currentSet, ref alreadyEncoded);
					
					if(!alreadyEncoded)
						EncodeOneCharInCDE(data, buffer, ref bi, ref start, currentSet, ref alreadyEncoded);
               }
            }
			// PAD is a data character in code sets C, D and E: latch back to A before padding
			if (currentSet > CodeSet.B && bi < CodewordsNumber)
				buffer[bi++] = LatchCDEtoA;
			// Fills each remaining slot with PadAB; bi indexes the buffer, and it advances in step
			// with rem.
			for (int rem = bi; rem < CodewordsNumber; ++rem)
			{
				buffer[bi++] = PadAB;
			}
            return buffer;
		}
		#endregion Encode

        #region Encode Methods

        //// <remarks>Called when direct encoding must be done because current code set is set to B(from A) or char count is smaller than for other ways of encoding (n <= 2</remarks> 
        private static void EncodeFromCodeSetB(string data, byte[] buffer, ref int bi, ref int start, ref CodeSet currentSet, ref bool alreadyEncoded)
        {
            // Tried in this order from set B. A B character is written as is. Four A characters
            // latch to A, or five when a fifth character follows (see ShouldEncodeInCharA).
            // Otherwise three, two or one A characters are shifted in while the set stays B. From
            // B, "ABCDE" latches, while "ABCDx" shifts "ABC" in with TripleShiftA.
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 1, CodeSet.B))
            {
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.B);
                start++;
                alreadyEncoded = true;
                return;
            }
            if (!alreadyEncoded && ShouldEncodeInCharA(start, data))
            {
                buffer[bi++] = LatchBtoA;
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.A);
                start++;
                alreadyEncoded = true;
                currentSet = CodeSet.A;
                return;
            }
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 3, CodeSet.A)) 
            {
                buffer[bi++] = TripleShiftA;
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.A);
                buffer[bi++] = (byte)CharSet(data[start + 1], CodeSet.A);
                buffer[bi++] = (byte)CharSet(data[start + 2], CodeSet.A);
                start++;
                start++;
                start++;
                alreadyEncoded = true;
                return;
            }
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 2, CodeSet.A))
            {   
                buffer[bi++] = DoubleShiftA;
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.A);
                buffer[bi++] = (byte)CharSet(data[start + 1], CodeSet.A);
                start++;
                start++;
                alreadyEncoded = true;
                return;
            }
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 1, CodeSet.A))
            {
                buffer[bi++] = ShiftBtoA;
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.A);
                start++;
                alreadyEncoded = true;
            }           
            
        }

        /// <summary>
        /// True when the next four characters are all in A and, if a fifth character exists, it is
        /// in A too. "ABCD" at the end of the text qualifies; "ABCDx" doesn't.
        /// </summary>
        private static bool ShouldEncodeInCharA(int start, string data)
        {
            bool charCheck = HasProperNumberOfCodeSetChars(data, start, 4, CodeSet.A);
            if (charCheck)
            {
                if (start + 4 < data.Length)
                {
                    if (CharSet(data[start + 3], CodeSet.B) < 0 || data.Length - start >= 5)
                        charCheck = CharSet(data[start + 4], CodeSet.A) != NotFound;
                }
            }
            return charCheck;
        }

        //// <remarks>Called when direct encoding must be done because current code set is set to A (from B) or char count is smaller than for other ways of encoding (n <= 2)</remarks> 
        private static void EncodeFromCodeSetA(string data, byte[] buffer, ref int bi, ref int start, ref CodeSet currentSet, ref bool alreadyEncoded)
        {
            // From A, an A character is written directly. A B character followed by another B
            // character that isn't in A latches to B, though only the first is written now. A lone
            // B character is shifted in with ShiftAtoB, and the set stays A. Example: "xy"
            // latches, "x1" shifts.
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 1, CodeSet.A))
            {
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.A);
                start++;
                alreadyEncoded = true;
            }
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 2, CodeSet.B) &&
                CharSet(data[start + 1], CodeSet.A) == NotFound)
            {
                buffer[bi++] = LatchToB;
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.B);
                start++;
                alreadyEncoded = true;
                currentSet = CodeSet.B;
            }
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 1, CodeSet.B))
            {
                buffer[bi++] = ShiftAtoB;
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.B);
                start++;
                alreadyEncoded = true;
            }            
        }

        /// <remarks>Called when has more than n <= 3 chars (chars in 10^ and as minimum we have two chars): </remarks> 
        private static void EncodeFromCDE(string data, byte[] buffer, ref int bi, ref int start, ref CodeSet currentSet, ref bool alreadyEncoded)
        {
            // Reached only in C, D or E for a character found in neither A nor B. If the next two
            // characters share C, D or E, checked in that order, the first is written and that set
            // becomes current. Two copies of the set's shift codeword come first when it differs
            // from the current set. One character is consumed per call.
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 2, CodeSet.C))
            {
                if (currentSet != CodeSet.C)
                {
                    buffer[bi++] = ShiftC;
                    buffer[bi++] = ShiftC;
                }
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.C);
                start++;
                alreadyEncoded = true;
                currentSet = CodeSet.C;
            }
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 2, CodeSet.D))
            {
                if (currentSet != CodeSet.D)
                {
                    buffer[bi++] = ShiftD;
                    buffer[bi++] = ShiftD;
                }
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.D);
                start++;
                alreadyEncoded = true;
                currentSet = CodeSet.D;
            }
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 2, CodeSet.E))
            {
                if (currentSet != CodeSet.E)
                {
                    buffer[bi++] = ShiftE;
                    buffer[bi++] = ShiftE;
                }
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.E);
                start++;
                alreadyEncoded = true;
                currentSet = CodeSet.E;
            }
        }
        
        /// <remarks>Called when has more than 1 <= n <= 3 chars</remarks> 
        private static void EncodeOneCharInCDE(string data, byte[] buffer, ref int bi, ref int start, CodeSet currentSet, ref bool alreadyEncoded)
        {
            // Last resort in C, D or E: writes one character, preceded by a single shift codeword
            // when it belongs to a set other than the current one. currentSet is passed by value,
            // so the current set stays as it was.
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 1, CodeSet.C))
            {
                if (currentSet != CodeSet.C)
                    buffer[bi++] = ShiftC;

                buffer[bi++] = (byte)CharSet(data[start], CodeSet.C);
                start++;
                alreadyEncoded = true;
            }
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 1, CodeSet.D))
            {
                if (currentSet != CodeSet.D)
                    buffer[bi++] = ShiftD;

                buffer[bi++] = (byte)CharSet(data[start], CodeSet.D);
                start++;
                alreadyEncoded = true;
            }
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 1, CodeSet.E))
            {
                if (currentSet != CodeSet.E)
                    buffer[bi++] = ShiftE;

                buffer[bi++] = (byte)CharSet(data[start], CodeSet.E);
                start++;
                alreadyEncoded = true;
            }
        }


        //// <remarks>Called when batch of CDE codewords can be encoded
        private static void EncodeAndLockInCDE(string data, byte[] buffer, ref int bi, ref int start, ref CodeSet currentSet, ref bool alreadyEncoded)
        {
            // From A or B, for a character in neither. Four characters in one of C, D or E,
            // checked in that order, make that set current with two lock-in codewords before the
            // first character; e.g. from A, four C characters start 60, 60 and the first one's C
            // codeword. Otherwise one character is shifted in and the set stays A or B.
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 4, CodeSet.C)) 
            {
                buffer[bi++] = LockInC;
                buffer[bi++] = LockInC;
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.C);
                start++;
                alreadyEncoded = true;
                currentSet = CodeSet.C;
            }
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 4, CodeSet.D))
            {
                buffer[bi++] = LockInD;
                buffer[bi++] = LockInD;
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.D);
                start++;
                alreadyEncoded = true;
                currentSet = CodeSet.D;
            }
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 4, CodeSet.E))
            {
                buffer[bi++] = LockInE;
                buffer[bi++] = LockInE;
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.E);
                start++;
                alreadyEncoded = true;
                currentSet = CodeSet.E;
            }
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 1, CodeSet.C))
            {
                buffer[bi++] = ShiftC;
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.C);
                start++;
                alreadyEncoded = true;
            }
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 1, CodeSet.D))
            {
                buffer[bi++] = ShiftD;
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.D);
                start++;
                alreadyEncoded = true;
            }
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 1, CodeSet.E))
            {
                buffer[bi++] = ShiftE;
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.E);
                start++;
                alreadyEncoded = true;
            }
        }

        private static void EncodeCDEtoAB(string data, byte[] buffer, ref int bi, ref int start, ref CodeSet currentSet, ref bool alreadyEncoded)
        {
            // Runs before the C/D/E routines, so any character with an A or B codeword ends a
            // C/D/E run, preferring A. Space has rows in all five sets, so it leaves C, D or E for
            // A.
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 1, CodeSet.A))
            {
                buffer[bi++] = LatchCDEtoA;
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.A);
                start++;
                alreadyEncoded = true;
                currentSet = CodeSet.A;
            }
            if (!alreadyEncoded && HasProperNumberOfCodeSetChars(data, start, 1, CodeSet.B))
            {
                buffer[bi++] = LatchToB;
                buffer[bi++] = (byte)CharSet(data[start], CodeSet.B);
                start++;
                alreadyEncoded = true;
                currentSet = CodeSet.B;
            }            
        }
        #endregion Encode Methods

        #region Methods Used During Encodation

        /// <summary>
        /// True only when at least charsNumber characters remain from startIndex and each of them
        /// has a codeword in codeSet; with fewer left, it is false without looking at any.
        /// </summary>
        private static bool HasProperNumberOfCodeSetChars(string data, int startIndex, int charsNumber, CodeSet codeSet)
        {
            if (data.Length - startIndex >= charsNumber)
            {
                for (int i = 0; i < charsNumber; i++)
                {
                    if (CharSet(data[startIndex + i], codeSet) == NotFound)
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Nine characters must remain from startIndex, and each must satisfy char.IsDigit.
        /// </summary>
        private static bool IsNumericEncodable(int startIndex, string data)
        {
            return (data.Length - startIndex >= 9 &&
                    char.IsDigit(data[startIndex]) &&
                    char.IsDigit(data[startIndex + 1]) &&
                    char.IsDigit(data[startIndex + 2]) &&
                    char.IsDigit(data[startIndex + 3]) &&
                    char.IsDigit(data[startIndex + 4]) &&
                    char.IsDigit(data[startIndex + 5]) &&
                    char.IsDigit(data[startIndex + 6]) &&
                    char.IsDigit(data[startIndex + 7]) &&
                    char.IsDigit(data[startIndex + 8]));
        }

        /// <summary>
        /// Splits the value's 30-bit binary form into five 6-bit codewords, most significant first.
        /// For example, 123456789 gives 000111 010110 111100 110100 010101, which is 7, 22, 60, 52,
        /// 21. Nine digits stay below 2^30, so no bits are lost.
        /// </summary>
        private static byte[] Encode9Digits(int digits)
        {
            string bits = GetBits(digits, 30);
            byte[] result = new byte[5];

            for (int i = 0; i < 5; ++i)
            {
                result[i] = ParseBits(bits.Substring(i * 6, 6));
            }
            return result;
        }

        /// <summary>
        /// Returns c in binary, exactly bitCount characters long: shorter results are left-padded
        /// with zeros, and longer ones keep their lowest bitCount bits.
        /// </summary>
        private static string GetBits(int c, int bitCount)
        {
            string bits = Convert.ToString(c, 2);
            if (bits.Length < bitCount)
            {
                for (int i = bits.Length; i < bitCount; ++i)
                {
                    bits = "0" + bits;
                }
                return bits;
            }
            return bits.Substring(bits.Length - bitCount);
        }

        /// <summary>
        /// Reads the first six characters as bits, most significant first; any character other than
        /// '1' counts as 0, so "010110" gives 22.
        /// </summary>
        private static byte ParseBits(string vStr)
        {
            int val = 0;
            if (vStr[0] == '1') val += 0x020;
            if (vStr[1] == '1') val += 0x010;
            if (vStr[2] == '1') val += 0x008;
            if (vStr[3] == '1') val += 0x004;
            if (vStr[4] == '1') val += 0x002;
            if (vStr[5] == '1') val += 0x001;
            return (byte)val;
        }

        /// <summary>
        /// Returns the codeword value of a char in the given code set, or NotFound.
        /// </summary>
        private static int CharSet(int c, CodeSet cs)
        {
            // Because rows are sorted by code and code c's first row is at index c or later, the
            // scan can start at c-1 and stop at the first larger code. For example, CharSet(28,
            // CodeSet.B) starts at row 27, passes the rows for 26, 27 and 28 in E and A, and
            // returns 28 from row 31. Codes above 255 find no row and return NotFound.
            for (int i = Math.Max(c - 1, 0); i < codeSetsData.GetLength(0); i++)
            {
                if (codeSetsData[i][0] == c && codeSetsData[i][1] == (ushort)cs)
                {
                    return codeSetsData[i][2];
                }
                if (codeSetsData[i][0] > c)
                {
                    break;
                }
            }
            return NotFound;
        }

        #endregion Methods Used During Encodation

        #region Generate Error Correction Codewords
		
        /// <summary>
        /// Works in place on the 144-codeword array. The primary part goes through
        /// MaxiCodeReedSolomon with counts 10 and 10. The 124 secondary slots are split into two
        /// interleaves of 62, even offsets from 20 into eccA and odd ones into eccB. Each
        /// interleave is processed separately, and the results are woven back in the same order.
        /// </summary>
        private static void GenerateErrorCorrectionCodewords(byte[] data, MaxiCodeErrorCorrectionLevel level)
		{
			int[] primaryMessage = new int[CodewordsNumber];
			int[] eccA = new int[CodewordsNumber];
			int[] eccB = new int[CodewordsNumber];
			int i;

			// Only the first 20 entries of this 144-long array are used; 10–19 start at zero and
			// are copied back to data after the call.
			for (i = 0; i < 10; i++)
			{
				primaryMessage[i] = data[i];
			}
			for (i = 10; i < 20; i++)
			{
				primaryMessage[i] = 0;
			}

			MaxiCodeReedSolomon reedSolomon = new MaxiCodeReedSolomon();
			reedSolomon.CalculateReedSolomonCheckwords(primaryMessage, 10, 10);

			int idx = 0;
			// i runs 0, 2, …, 122, so each interleave gets 62 codewords: data[20], data[22], … go
			// to eccA and data[21], data[23], … to eccB.
			for (i = 0; i < 124; i += 2)
			{
				eccA[idx] = data[20 + i];
				eccB[idx] = data[20 + i + 1];
				idx++;
			}

			// Standard uses 42 data and 20 check codewords per interleave, and the other level 34
			// and 28. Both fill all 62 slots, giving 84 or 68 secondary data codewords, so the
			// check below starts at index 104 or 88.
			int eccStart = (level == MaxiCodeErrorCorrectionLevel.Standard) ? 42 : 34;
			int eccLen = (level == MaxiCodeErrorCorrectionLevel.Standard) ? 20 : 28;

			// Data past the level's capacity (eccStart codewords an interleave) would be overwritten by check codewords
			for (i = 20 + 2 * eccStart; i < CodewordsNumber; i++)
			{
				// A single non-pad codeword there raises EncodingError, the same text used when
				// Encode returns null.
				if (data[i] != PadAB)
					throw new ArgumentException(SR.GetString("EncodingError"));
			}

			reedSolomon.CalculateReedSolomonCheckwords(eccA, eccStart, eccLen);
			reedSolomon.CalculateReedSolomonCheckwords(eccB, eccStart, eccLen);

			// Slots 0–9 come back as they were passed in and 10–19 as the call left them, each
			// cast to byte.
			for (int ii = 0; ii < 20; ii++)
			{
				data[ii] = (byte)primaryMessage[ii];
			}

			idx = 20;
			// Puts eccA[k] at 20 + 2k and eccB[k] at 21 + 2k, mirroring the split above.
			for (int ii = 0; ii < 62; ii++)
			{
				data[idx++] = (byte)eccA[ii];
				data[idx++] = (byte)eccB[ii];
			}
		}
		#endregion Generate Error Correction Codewords
		
		#region Related to fields validation

		/// <summary>
		/// Only Mode2 and Mode3 check the service class; any other mode passes. Otherwise it must
		/// be 0–999, which fits the 10 bits CreatePrimaryMessage packs.
		/// </summary>
		public static bool IsServiceClassValid(int serviceClass, ModeIndicator mode)
		{
			return !(mode == ModeIndicator.Mode2 || mode == ModeIndicator.Mode3) ||
					(serviceClass >= MinServiceClass && serviceClass <= MaxServiceClass);
		}

		/// <summary>
		/// Same rule as the service class: any mode other than Mode2 or Mode3 passes; otherwise
		/// 0–999, which fits the 10 country bits.
		/// </summary>
		public static bool IsCountryValid(int country, ModeIndicator mode)
		{
			return !(mode == ModeIndicator.Mode2 || mode == ModeIndicator.Mode3) ||
					(country >= MinCoutryNumber && country <= MaxCountryNumber);
		}

		/// <summary>
		/// Mode2 allows up to nine characters, all passing the NumericChars check, and Mode3 up to
		/// six against AlphanumericChars; other modes accept anything. In Mode2 or Mode3 a null
		/// postal code throws NullReferenceException on Length.
		/// </summary>
		public static bool IsPostalCodeValid(string postalCode, ModeIndicator mode)
		{
			switch(mode)
			{
				case ModeIndicator.Mode2 :
					return postalCode.Length <= 9 && 
						BarcodeAlgorithm.AreCharsValid(postalCode, NumericChars);
				case ModeIndicator.Mode3 :
					return postalCode.Length <= 6 && 
						BarcodeAlgorithm.AreCharsValid(postalCode, AlphanumericChars);
				default: 
					return true;
			}        
		}
		#endregion Related to fields validation

		#endregion Private Members

		#endregion Methods

    }
}
