using System;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Class used to encapsulate all Galois Field arithmetics. 
	/// </summary>
	public class GfArithmetics
	{
		#region Fields

		private int[] log;
		private int[] aLog;

		#endregion // Fields

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="GfArithmetics"/> class.
		/// </summary>
		/// <param name="gf">The GF.</param>
		public GfArithmetics( int gf )
		{
			this.GfInstance = gf;
		} 
		#endregion // Constructor

		#region Properties

		/// <summary>
		/// Gets or sets the GF instance.
		/// </summary>
		/// <value>The GF instance.</value>
		public int GfInstance
		{
			get;
			set;
		} 

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Creates the logarithm arrays.
		/// </summary>
		/// <param name="primePolynom">The prime polynom.</param>
		public void CreateLogArrays( int primePolynom )
		{
			this.log = new int[this.GfInstance];
			this.aLog = new int[this.GfInstance];
			this.log[0] = 1 - this.GfInstance;
			this.aLog[0] = 1;

			for ( int i = 1; i < this.GfInstance; i++ )
			{
				aLog[i] = aLog[i - 1] * 2;
				if ( aLog[i] >= this.GfInstance )
					aLog[i] ^= primePolynom;
				log[aLog[i]] = i;
			}
		}

		/// <summary>
		/// Sums a and b,	which is equal to difference of a and b.
		/// </summary>
		/// <param name="a">The a.</param>
		/// <param name="b">The b.</param>
		/// <returns>Result of a + b.</returns>
		public static int Sum( int a, int b )
		{
			return a ^ b;
		}

		/// <summary>
		/// Adds two polynoms in the galois field.
		/// </summary>
		/// <param name="aCoefficients">a polynom coefficients.</param>
		/// <param name="bCoefficients">b polynom coefficients.</param>
		/// <returns>the sum of the polynoms.</returns>
		public static int[] Sum( int[] aCoefficients, int[] bCoefficients )
		{
			int[] smallerPolynomial = aCoefficients;
			int[] largerPolynomial = bCoefficients;
			if ( smallerPolynomial.Length > largerPolynomial.Length )
			{
				int[] temp = smallerPolynomial;
				smallerPolynomial = largerPolynomial;
				largerPolynomial = temp;
			}

			int[] sumDiff = new int[largerPolynomial.Length];
			int lengthDiff = largerPolynomial.Length - smallerPolynomial.Length;

			Array.Copy( largerPolynomial, 0, sumDiff, 0, lengthDiff );
			for ( int i = lengthDiff; i < largerPolynomial.Length; i++ )
				sumDiff[i] = GfArithmetics.Sum( smallerPolynomial[i - lengthDiff], largerPolynomial[i] );

			return RemoveLeadingZeros( sumDiff );
		}

		/// <summary>
		/// Sums two bits.
		/// </summary>
		/// <param name="a">The a.</param>
		/// <param name="b">The b.</param>
		/// <returns>the sum of a and b.</returns>
		public static byte Sum( byte a, byte b )
		{
			return ( byte )( a ^ b );
		}

		/// <summary>
		/// Calculates the bit sums of two bit arrays.
		/// </summary>
		/// <param name="xa">The xa.</param>
		/// <param name="xb">The xb.</param>
		/// <returns>Sum of bits.</returns>
		public static byte[] CalculateSumOfBits( byte[] xa, byte[] xb )
		{
			byte[] aCopy;
			byte[] bCopy;
			if ( xa.Length > xb.Length )
			{
				aCopy = new byte[xa.Length];
				Array.Copy( xa, 0, aCopy, 0, xa.Length );
				bCopy = new byte[xb.Length];
				Array.Copy( xb, 0, bCopy, 0, xb.Length );
			}
			else
			{
				aCopy = new byte[xb.Length];
				Array.Copy( xb, 0, aCopy, 0, xb.Length );
				bCopy = new byte[xa.Length];
				Array.Copy( xa, 0, bCopy, 0, xa.Length );
			}

			int aCopyLength = aCopy.Length;
			int bCopyLength = bCopy.Length;
			byte[] xors = new byte[aCopyLength];

			for ( int i = 0; i < aCopyLength; i++ )
			{
				if ( i < bCopyLength )
				{
					xors[i] = Sum( aCopy[i], bCopy[i] );
				}
				else
				{
					xors[i] = aCopy[i];
				}
			}
			return xors;
		}

		/// <summary>
		/// Finds the difference of two integers
		/// </summary>
		/// <param name="a">The a.</param>
		/// <param name="b">The b.</param>
		/// <returns>The difference of both.</returns>
		public static int Difference( int a, int b )
		{
			// Difference and Sum are same in the Galois field
			return Sum( a, b );
		}

		/// <summary>
		/// Finds the product of a and b.
		/// </summary>
		/// <param name="a">The a.</param>
		/// <param name="b">The b.</param>
		/// <returns>product of a and b.</returns>
		public int Product( int a, int b )
		{
			if ( a == 0 || b == 0 )
				return 0;
			return this.aLog[( this.log[a] + this.log[b] ) % ( this.GfInstance - 1 )];
		}

		/// <summary>
		/// Multiplies two polynoms.
		/// </summary>
		/// <param name="aCoefficients">The a coefficients array.</param>
		/// <param name="bCoefficients">The b coefficients.</param>
		/// <returns>new polynom.</returns>
		public int[] Product( int[] aCoefficients, int[] bCoefficients )
		{
			if ( aCoefficients.Length < 1 || bCoefficients.Length < 1 )
				return null;

			if ( ( aCoefficients.Length == 1 && aCoefficients[0] == 0 ) ||
				( bCoefficients.Length == 1 && bCoefficients[0] == 0 ) )
				return new int[1];

			int aLength = aCoefficients.Length;
			int bLength = bCoefficients.Length;
			int[] product = new int[aLength + bLength - 1];

			for ( int i = 0; i < aLength; i++ )
				for ( int j = 0; j < bLength; j++ )
					product[i + j] = Sum( product[i + j], Product( aCoefficients[i], bCoefficients[j] ) );

			return product;
		}

		/// <summary>
		/// Product of a polynom and a scalar (int).
		/// </summary>
		/// <param name="coefficients">The coefficients.</param>
		/// <param name="scalar">The scalar.</param>
		/// <returns>Polynom.</returns>
		public int[] Product( int[] coefficients, int scalar )
		{
			if ( scalar == 0 )
				return new int[1];
			if ( scalar == 1 )
				return coefficients;
			int size = coefficients.Length;
			int[] product = new int[size];
			for ( int i = 0; i < size; i++ )
				product[i] = Product( coefficients[i], scalar );
			return product;
		}

		/// <summary>
		/// Finds the quotient of a and b.
		/// </summary>
		/// <param name="a">a.</param>
		/// <param name="b">b.</param>
		/// <returns>the quotient of a and b.</returns>
		public int Quotient( int a, int b )
		{
			if ( b == 0 )
			{
				return 1 - this.GfInstance;
			}
			if ( a == 0 )
				return 0;
			return aLog[( this.log[a] - this.log[b] + ( this.GfInstance - 1 ) ) % ( this.GfInstance - 1 )];
		}

		/// <summary>
		/// Finds the inverse of a.
		/// </summary>
		/// <remarks>Internal.</remarks>
		/// <param name="a">a.</param>
		/// <returns>inverse of a.</returns>
		internal int Inverse( int a )
		{
			if ( a == 0 )
				throw new ArithmeticException();

			return this.aLog[( this.GfInstance - 1 - log[a] ) % ( this.GfInstance - 1 )];
		}

		/// <summary>
		/// Gets the element a^ of the arithmetic field.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>The result.</returns>
		internal int GetALog( int index )
		{
			if ( this.aLog.Length < index || index < 0 )
				throw new ArgumentException( "Invalid index!" );

			return this.aLog[index];
		}

		/// <summary>
		/// Gets the logarithm of the element - a^ of the arithmetic field.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>The logarithm.</returns>
		internal int GetLog( int index )
		{
			if ( this.log.Length < index || index < 0 )
				throw new ArgumentException( "Invalid index!" );

			return this.log[index];
		}

		/// <summary>
		/// Removes leading zeros in the polynom coefficients.
		/// </summary>
		/// <param name="coefficients">The coefficients.</param>
		/// <returns>array with removed leading zeros.</returns>
		private static int[] RemoveLeadingZeros( int[] coefficients )
		{
			int[] result = coefficients;
			int i = coefficients.Length - 1;
			if ( i > 0 && coefficients[0] == 0 )
			{
				int j = 1;
				for ( ; j <= i && coefficients[j] == 0; j++ )
					;
				if ( j == i + 1 )
				{
					return new int[1];
				}
				else
				{
					result = new int[i + 1 - j];
					Array.Copy( coefficients, j, result, 0, result.Length );
				}
			}
			return result;
		} 
		#endregion // Methods
	}// GfArithmetics end
}
