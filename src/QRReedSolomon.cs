using System;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// A Reed-Solomon encoder for the QR codes.
	/// Exceptions will be thrown when the number of input codewords given (the amount of data - data length) is more than 255.  
	/// </summary>
	internal class QRReedSolomon : ReedSolomon
	{
		#region Members

		private readonly Gf256 gf256;

		#endregion
		#region Constructor
		/// <summary>
		/// Create the Reed Solomon encoder.
		/// N represents the Galois Field (GF(N)) over which the R-S code is defined (N = pow (2, 8).)  
		/// Here we use the GF(256)
		/// <para>The value 285 is the Prime Polynomial - used for GF(N) calculation</para>
		/// </summary>
		public QRReedSolomon()
		{
			this.gf256 = new Gf256(285);
		}
		#endregion
		#region  Public virtual methods
		/// <summary>
		/// Generates the error checking codewords
		/// </summary>
		/// <param name="codewords">Codewords</param>
		/// <param name="rsEccCodewords">Number of Reed-Solomon error checking codewords to be generated. 20-28 for every normal EC mode (L,M,Q,H)</param>
		/// <param name="rsBlockOrder">Order of the codewords in the Symbol</param>
		/// <param name="maxDataCodewords">Maximum size (in codewords) of data to be encoded for each block</param>
		/// <param name="maxCodewords">Maximum size (in codewords) of the encoded data block</param>
		public int[] GenerateErrorCorrectionCodewords(int[] codewords, int rsEccCodewords, int[] rsBlockOrder, int maxDataCodewords, int maxCodewords)
		{
			byte[][] polynom = SetPolinomial(rsEccCodewords);
			if (polynom == null)
			{
				return null;
			}

			int j = 0;
			int b = 0;
			byte[][] data = new byte[rsBlockOrder.Length][];
			for (int k = 0; k < rsBlockOrder.Length; k++)
			{
				data[k] = new byte[(rsBlockOrder[k] & 0xFF) - rsEccCodewords];
			}
			for (int i = 0; i < maxDataCodewords; i++)
			{
				data[b][j] = (byte)codewords[i];
				j++;
				if (j >= ((rsBlockOrder[b] & 0xFF) - rsEccCodewords))
				{
					j = 0;
					b++;
				}
			}
			b = 0;
			byte[][] ecc = new byte[rsBlockOrder.Length][];
			for (; b < rsBlockOrder.Length; b++)
			{
				byte[] messageEcc = new byte[data[b].Length];
				Array.Copy(data[b], 0, messageEcc, 0, data[b].Length);
				int blockCodewordsNumber = rsBlockOrder[b] & 0xFF;
				int blockDataLength = blockCodewordsNumber - rsEccCodewords;
				for (j = blockDataLength; j > 0; j--)
				{
					byte firstCorrectionByte = messageEcc[0];
					if (firstCorrectionByte != 0)
					{
						byte[] messageEccTrimmed = new byte[messageEcc.Length - 1];
						Array.Copy(messageEcc, 1, messageEccTrimmed, 0, messageEcc.Length - 1);
						byte[] correctionPolynom = polynom[firstCorrectionByte & 0xFF];
						messageEcc = GfArithmetics.CalculateSumOfBits(messageEccTrimmed, correctionPolynom);
					}
					else if (rsEccCodewords < messageEcc.Length)
					{
						byte[] messageTrimmed = new byte[messageEcc.Length - 1];
						Array.Copy(messageEcc, 1, messageTrimmed, 0, messageEcc.Length - 1);
						messageEcc = new byte[messageTrimmed.Length];
						Array.Copy(messageTrimmed, 0, messageEcc, 0, messageTrimmed.Length);
					}
					else
					{
						byte[] messageAndZeroByte = new byte[rsEccCodewords];
						Array.Copy(messageEcc, 1, messageAndZeroByte, 0, messageEcc.Length - 1);
						messageAndZeroByte[rsEccCodewords - 1] = 0;
						messageEcc = new byte[messageAndZeroByte.Length];
						Array.Copy(messageAndZeroByte, 0, messageEcc, 0, messageAndZeroByte.Length);
					}
				}
				ecc[b] = messageEcc;
			}
			int[] codedData = AssembleDataAndErrorCorrectionBytes(data, ecc, rsBlockOrder, maxDataCodewords, maxCodewords);
			return codedData;
		}

		/// <summary>
		/// Disassembles the codewords to data blocks.
		/// For more details see ISO/IEC 18004 Spec clauses 8.6 and 8.7.1
		/// </summary>
		/// <param name="codewords">Array with codewords</param>
		/// <param name="blocksOrder">In how many blocks the codewords are subdivided</param>
		/// <param name="eccNumberPerBlock">Number of error correction codewords per block</param>
		/// <param name="dataCodewordsPerBlock">Outputs the number of data codewords per block</param>
		/// <returns>Two dimension array with data codewords per block</returns>
		internal static byte[][] DisassembleDataBlocksCodewords(byte[] codewords, byte[] blocksOrder, byte eccNumberPerBlock, out int[] dataCodewordsPerBlock)
		{
			byte[][] blocksCodewords = new byte[blocksOrder.Length][];
			dataCodewordsPerBlock = new int[blocksOrder.Length];
			for (int j = 0; j < blocksOrder.Length; j++)
			{
				blocksCodewords[j] = new byte[blocksOrder[j]];
			}
			byte blockMaxCodewords = blocksOrder[0];
			int firstLongerBlockIndex = blocksOrder.Length;
			for (; firstLongerBlockIndex > 0 && blocksOrder[firstLongerBlockIndex - 1] != blockMaxCodewords; firstLongerBlockIndex--)
			{
				
			}
			// Number of data codewords that will always be in a block; the EC codewords fill the remaining space
			int shortBlockDataCodewordLength = blockMaxCodewords - eccNumberPerBlock;
			// Low order compact blocks first
			int index = 0;
			for (int i = 0; i < shortBlockDataCodewordLength; i++)
			{
				for (int k = 0; k < blocksOrder.Length; k++)
				{
					blocksCodewords[k][i] = codewords[index++];
				}
			}

			// Number of data codewords per block; the blocks after the last one of the first length hold one more
			for (int k = 0; k < firstLongerBlockIndex; k++)
			{
				dataCodewordsPerBlock[k] = shortBlockDataCodewordLength;
			}
			for (int k = firstLongerBlockIndex; k < blocksOrder.Length; k++)
			{
				blocksCodewords[k][shortBlockDataCodewordLength] = codewords[index++];
				dataCodewordsPerBlock[k] = shortBlockDataCodewordLength + 1;
			}
			for (int i = shortBlockDataCodewordLength; i < blocksCodewords[0].Length; i++)
			{
				for (int k = 0; k < blocksOrder.Length; k++)
				{
					int j = k < firstLongerBlockIndex ? i : i + 1;
					blocksCodewords[k][j] = codewords[index++];
				}
			}
			return blocksCodewords;
		}

		/// <summary>
		/// Corrects the block data bytes, if there are there are errors in the code
		/// </summary>
		/// <param name="blockDataBytes">Block data bytes. This array will be edited</param>
		/// <param name="eccNumber">Ecc number of bytes per block</param>
		internal bool CorrectBlockDataBytes(byte[] blockDataBytes, int eccNumber)
		{
			int[] syndromeCoefficients = new int[eccNumber];
			bool hasError = false;
			int[] intBlockDataBytes = new int[blockDataBytes.Length];
			int index = 0;
			foreach (byte data in blockDataBytes)
			{
				intBlockDataBytes[index++] = data;
			}
			for (int i = 0; i < eccNumber; i++)
			{
				int syndromeCoefficient = this.gf256.CalculatePolynomialAt(intBlockDataBytes, this.gf256.GetALog(i));
				syndromeCoefficients[syndromeCoefficients.Length - 1 - i] = syndromeCoefficient;
				if (syndromeCoefficient != 0)
				{
					hasError = true;
				}
			}
			if (hasError == false)
			{
				return true;
			}
			int[] eccPolynom = Gf256.GetMonomialCoefficients(eccNumber, 1);
			if (eccPolynom == null)
			{
				return false;
			}
			int[][] sigmaAndOmegaResults = this.RunEuclideanAlgorithm(eccPolynom, syndromeCoefficients, eccNumber);
			if (sigmaAndOmegaResults == null)
			{
				return false;
			}
			int[] sigmaCoefficients = sigmaAndOmegaResults[0];
			int[] omegaCoefficients = sigmaAndOmegaResults[1];
			int[] errorPositions = this.FindErrorPositions(sigmaCoefficients);
			int[] realErrors = errorPositions == null ? null : this.FindErrorsSize(omegaCoefficients, errorPositions);
			if (errorPositions == null || realErrors == null)
			{
				return false;
			}
			for (int i = 0; i < errorPositions.Length; i++)
			{
				int errorPosition = blockDataBytes.Length - 1 - this.gf256.GetLog(errorPositions[i]);
				if (errorPosition < 0)
				{
					return false;
				}
				blockDataBytes[errorPosition] = (byte)GfArithmetics.Difference(intBlockDataBytes[errorPosition], realErrors[i]);
			}
			return true;

		}
		#endregion
		#region Private Methods

		/// <summary>
		/// Finds the error size for each error.
		/// </summary>
		/// <param name="errorEvaluator">Error evaluator value</param>
		/// <param name="errorPositions">Error positions</param>
		/// <returns>Arry with the sizes of eachc error</returns>
		private int[] FindErrorsSize(int[] errorEvaluator, int[] errorPositions)
		{
			int errorsSize = errorPositions.Length;
			int[] errors = new int[errorsSize];
			for (int i = 0; i < errorsSize; i++)
			{
				int inverse = this.gf256.Inverse(errorPositions[i]);
				int denominator = 1;
				for (int k = 0; k < errorsSize; k++)
				{
					if (i != k)
					{
						denominator = this.gf256.Product(denominator, GfArithmetics.Sum(1, this.gf256.Product(errorPositions[k], inverse)));
					}
				}
				errors[i] = this.gf256.Product(this.gf256.CalculatePolynomialAt(errorEvaluator, inverse), this.gf256.Inverse(denominator));
			}
			return errors;
		}

		/// <summary>
		/// Finds the positions of errors. The findErrorLocation method uses this class
		/// to evalating the error locators polynom for each GF(2^8) numbers to determine, if it contains
		/// the error locators.
		/// </summary>
		/// <param name="errorLocator">Error locator polynom (Sigma polynom)</param>
		/// <returns>The error locators polynom roots (all GF(2^8) numbers, where the  error locators polynom is equal to 0)</returns>
		private int[] FindErrorPositions(int[] errorLocator)
		{
			int errorsNumber = errorLocator.Length - 1;
			if (errorsNumber == 1)
			{
				return new[] { errorLocator[0] };
			}
			int[] result = new int[errorsNumber];
			int index = 0;
			for (int i = 1; i < Gf256.GfNumber && index < errorsNumber; i++)
			{
				if (this.gf256.CalculatePolynomialAt(errorLocator, i) == 0)
				{
					result[index] = this.gf256.Inverse(i);
					index++;
				}
			}
			return index == errorsNumber ? result : null;
		}

		/// <summary>
		/// The Extended Euclidean algorithm (closely related to the continued fraction algorithm)
		/// Its used for solving:
		/// Diophantine equations such as: r(x) = As(x) + Bt(x) (Here: A=x^(t), B=eccPolynom and we search s(x) and t(x) and r(x)) 
		/// The above is equal to: t(x) * eccPolynom = r(x) mod x^t (t - ecc number / x= r(x) * t(x) ^-1 / and we need to find t(x), which is omega (t(x)=fix (r(x) * t(x) ^-1)
		/// where:
		/// r(x)=x^(t/2)) (deg of r(x) < t/2)
		/// t(x) - current value of s(x) (named a1)
		/// eccPolynom - x^t
		/// bCoefficients - g(x)
		/// </summary>
		/// <param name="aCoefficients">A coefficients</param>
		/// <param name="bCoefficients">B coefficients - flipped g(x)</param>
		/// <param name="degree">Ecc number</param>
		private int[][] RunEuclideanAlgorithm(int[] aCoefficients, int[] bCoefficients, int degree)
		{
			int[] a = aCoefficients;
			int[] b = bCoefficients;
			if (b.Length > a.Length)
			{
				int[] temp = b;
				b = a;
				a = temp;
			}
			int[] rLast = a;
			int[] r = b;
			int[] t1Last = { 1 };
			int[] t1 = { 0 };
			int[] t2Last = { 0 };
			int[] t2 = { 1 };
			while (r.Length > degree / 2)
			{
				int[] rLast2 = rLast;
				int[] t1Last2 = t1Last;
				int[] t2Last2 = t2Last;
				rLast = r;
				t1Last = t1;
				t2Last = t2;
				if (rLast.Length == 1 && rLast[0] == 0)
				{
					return null;
				}
				r = rLast2;
				int[] t1Temp = { 0 };
				int denominator = rLast[0];
				int denominatorInverse = this.gf256.Inverse(denominator);
				while (r.Length >= rLast.Length && (r.Length != 0 || r[0] != 0))
				{
					int deltaDegree = r.Length - rLast.Length;
					int tempProduct = this.gf256.Product(r[0], denominatorInverse);
					t1Temp = Gf256.Sum(t1Temp, Gf256.GetMonomialCoefficients(deltaDegree, tempProduct));
					r = Gf256.Sum(r, this.gf256.MultiplyByMonomial(rLast, deltaDegree, tempProduct));
					if (r == null || t1Temp == null)
						return null;
				}
				t1 = Gf256.Sum(this.gf256.Product(t1Temp, t1Last), t1Last2);
				t2 = Gf256.Sum(this.gf256.Product(t1Temp, t2Last), t2Last2);
			}
			int sigmaTildeAtZero = t2[t2.Length - 1];
			if (sigmaTildeAtZero == 0)
			{
				return null;
			}
			int inverse = this.gf256.Inverse(sigmaTildeAtZero);
			int[] sigma = this.gf256.Product(t2, inverse);
			int[] omega = this.gf256.Product(r, inverse);
			return new[] { sigma, omega };
		}

		/// <summary>
		/// Loads from the resources the polynomial table for the given number of error correction codewords.
		/// </summary>
		/// <param name="eccCodewordsNumber"></param>
		/// <returns></returns>
		private static byte[][] SetPolinomial(int eccCodewordsNumber)
		{
			byte[][] polynom = new byte[256][];

			for (int i = 0; i < 256; i++)
			{
				polynom[i] = new byte[eccCodewordsNumber];
			}

			try
			{
				System.IO.MemoryStream s = new System.IO.MemoryStream(ResourceHelper.GetResourceBytes("RSP" + eccCodewordsNumber));
				System.IO.StreamReader sr = new System.IO.StreamReader(s);

				for (int i = 0; i < 256; i++)
				{
					polynom[i] = Convert.FromBase64String(sr.ReadLine());
				}
				sr.Close();
				s.Close();
			}
			catch
			{
				return null;
			}
			return polynom;
		}

		/// <summary>
		/// Assembles the data and error correction bytes. 
		/// For more info see ISO/IEC 18004 Spec page 40 Clause 8.6 and page 46 Clause 9.1
		/// </summary>
		/// <param name="ecDataBytesPerBlock">Data bytes for each block</param>
		/// <param name="ecBytesPerBlock">Error correction bytes per block</param>
		/// <param name="rsBlockOrder">How many blocks the codewords are subdivided</param>
		/// <param name="maxDataCodewords">Maximum Data Codewords</param>
		/// <param name="maxCodewords">Maximum Codewords</param>
		/// <returns>Returns an array with all data and error correction bytes orderred, as was described in the Spec</returns>
		private static int[] AssembleDataAndErrorCorrectionBytes(byte[][] ecDataBytesPerBlock, byte[][] ecBytesPerBlock, int[] rsBlockOrder, int maxDataCodewords, int maxCodewords)
		{
			int index = 0;
			int longerBlocksIndex = 0;
			int[] result = new int[maxCodewords];
			int i = 0;
			while (index < maxDataCodewords)
			{
				i = 0;
				for (; i < rsBlockOrder.Length; i++)
				{
					if (ecDataBytesPerBlock[i].Length > longerBlocksIndex)
					{
						result[index] = ecDataBytesPerBlock[i][longerBlocksIndex] & 0xFF;
						index++;
					}
				}
				longerBlocksIndex++;
			}
			longerBlocksIndex = 0;
			while (index < maxCodewords)
			{
				i = 0;
				for (; i < rsBlockOrder.Length; i++)
				{
					if (ecBytesPerBlock[i].Length > longerBlocksIndex)
					{
						result[index] = ecBytesPerBlock[i][longerBlocksIndex] & 0xFF;
						index++;
					}
				}
				longerBlocksIndex++;
			}
			return result;
		}
		#endregion
	}
}
