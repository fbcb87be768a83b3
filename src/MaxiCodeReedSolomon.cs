namespace Infragistics.Controls.Barcodes
{
		/// <summary>
		/// Gives support to get the Reed-Solomon check for the MaxiCode.
		/// </summary>
		internal class MaxiCodeReedSolomon : ReedSolomon
		{
			#region Fields

			private static int[] p;
			private static readonly int[] Poly10;
			private static readonly int[] Poly20;
			private static readonly int[] Poly28;

			private readonly Gf64 gf64;

			#endregion Fields

			#region Static Constructor

			static MaxiCodeReedSolomon()
			{
				Poly10 = new int[] { 31, 28, 39, 42, 57, 2, 3, 49, 44, 46 };
				Poly20 = new int[] { 23, 44, 11, 33, 27, 8, 22, 37, 57, 36, 15, 48, 22, 17, 38, 33, 31, 19, 23, 59 };
				Poly28 = new int[] { 22, 45, 53, 10, 41, 55, 35, 10, 22, 29, 23, 13, 61, 45, 34, 55, 40, 37, 46, 49, 34, 41, 9, 43, 7, 20, 11, 28 };
			}

			#endregion Static Constructor

			#region Constructor

			public MaxiCodeReedSolomon()
			{
				gf64 = new Gf64( 67 );
			}

			#endregion Constructor

			#region Methods

			/// <summary>
			/// Calculates the RS code check words for the given Code set.
			/// </summary>
			/// <param name="data">The data.</param>
			/// <param name="startIndex">The start index.</param>
			/// <param name="checkwordsNumber">The checkwords number.</param>
			internal void CalculateReedSolomonCheckwords( int[] data, int startIndex, int checkwordsNumber )
			{
				if ( data.Length < startIndex + checkwordsNumber )
					return;
				SetPolynomial( checkwordsNumber );
				this.CalculateCheckwords( data, startIndex, checkwordsNumber, p, gf64 );
			}

			private static void SetPolynomial( int checkwordsNumber )
			{
				switch ( checkwordsNumber )
				{
					case 10:
						p = Poly10;
						break;
					case 20:
						p = Poly20;
						break;
					case 28:
						p = Poly28;
						break;
					default:
						p = Poly10;
						break;
				}
			}
			#endregion //Methods

		} // end class MaxiCodeReedSolomon

	} // end namespace
