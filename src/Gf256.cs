namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// This class is in general the same with the Gf2 class (but with different primepolynom parameter value) - see the Gf2 class description for more details.
	/// More informations about Galois Field can be found on this site: http://en.wikipedia.org/wiki/Finite_field
	/// </summary>
	public partial class Gf256 : GfArithmetics
	{
		/// <summary>
		/// Parameter for 256 symbol Galois Field calculation
		/// </summary>
		public new const int GfNumber = 256;
		/// <summary>
		/// Maximum size (in codewords) of QR code
		/// </summary>
		public const int N = 255;

		/// <summary>
		/// Creates the instance of the Galois Field class for 256 character symbol
		/// </summary>
		/// <param name="primePolynom">The prime polynom for Galois Field calculation</param>
		public Gf256(int primePolynom)
			: base(GfNumber)
		{
			//Creates the log tables
			this.CreateLogArrays(primePolynom);
		}

		#region private methods

		/// <summary>
		/// Evaluates polynom for specified polynom coefiecients and point
		/// </summary>
		/// <param name="polynomialCoefficients">Polynomial coefficients</param>
		/// <param name="point">Point for evaluation</param>
		/// <returns>Value of polynom</returns>
		internal int CalculatePolynomialAt(int[] polynomialCoefficients, int point)
		{
			if (polynomialCoefficients.Length == 0)
			{
				return 0;
			}
			if (point == 0)
			{
				return polynomialCoefficients[polynomialCoefficients.Length - 1];
			}

			int size = polynomialCoefficients.Length;
			int value = 0;
			if (point == 1)
			{
				for (int i = 0; i < size; i++)
				{
					value = Gf256.Sum(value, polynomialCoefficients[i]);
				}
				return value;
			}
			value = polynomialCoefficients[0];
			for (int i = 1; i < size; i++)
			{
				value = Gf256.Sum(Product(point, value), polynomialCoefficients[i]);
			}
			return value;
		}

		/// <summary>
		/// Multiply coefficients by (x^degree * monomialCoeficient)
		/// </summary>
		/// <param name="coefficients"></param>
		/// <param name="degree"></param>
		/// <param name="monomialCoef"></param>
		/// <returns></returns>
		internal int[] MultiplyByMonomial(int[] coefficients, int degree, int monomialCoef)
		{
			if (degree < 0)
			{
				return null;
			}
			if (monomialCoef == 0)
			{
				return new int[1];
			}
			int size = coefficients.Length;
			int[] product = new int[size + degree];
			for (int i = 0; i < size; i++)
			{
				product[i] = Product(coefficients[i], monomialCoef);
			}
			return product;
		}

		/// <summary>
		/// Creates the coefficient array for (coefficient^degree)
		/// </summary>
		/// <param name="degree"></param>
		/// <param name="coefficient"></param>
		/// <returns></returns>
		internal static int[] GetMonomialCoefficients(int degree, int coefficient)
		{
			if (degree < 0)
			{
				return null;
			}
			if (coefficient == 0)
			{
				return new int[1];
			}
			int[] coefficients = new int[degree + 1];
			coefficients[0] = coefficient;
			return coefficients;
		}
		#endregion
	}
}
