namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Class, defining the Galois arithmetics for a GF over 64 numbers.
	/// </summary>
	public class Gf64 : GfArithmetics
	{
		#region Private members

		/// <summary>
		/// GF64 
		/// </summary>
		public const int GfNumber = 64;

		/// <summary>
		/// Codeword's number
		/// </summary>
		public const int N = 63;

		private int pp;

		#endregion // Private members


		#region Constructor

		/// <summary>
		/// Constructs new GF64 class instance
		/// </summary>
		/// <param name="primePolynom">prime polynoms used to calculate the 2^(x) values.</param>
		public Gf64( int primePolynom )
			: base( GfNumber )
		{
			this.pp = primePolynom;
			this.CreateLogArrays( primePolynom );
		}
		#endregion //Constructor
	}
}
