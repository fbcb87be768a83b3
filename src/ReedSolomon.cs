using System;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Calculates Reed-Solomon code.
	/// </summary>
	internal class ReedSolomon
	{
		/// <summary>
		/// Calculates the check words.
		/// </summary>
		/// <param name="data">The input data.</param>
		/// <param name="startIndex">The start index.</param>
		/// <param name="checkwordsNumber">The number of the expected check words.</param>
		/// <param name="p">The polynomial.</param>
		/// <param name="gf">The arithmetic field.</param>
		public void CalculateCheckwords( int[] data, int startIndex, int checkwordsNumber, int[] p, GfArithmetics gf )
		{
			if ( data.Length < startIndex + checkwordsNumber )
				throw new ArgumentException( SR.GetString( "EncodingError" ) );

			for ( int i = startIndex; i < startIndex + checkwordsNumber; i++ )
				data[i] = 0;

			for ( int i = 0; i < startIndex; i++ )
			{
				int oldCodeword = GfArithmetics.Sum( data[startIndex], data[i] );
				for ( int j = 0; j < checkwordsNumber - 1; j++ )
				{
					data[startIndex + j] = GfArithmetics.Sum( data[startIndex + j + 1], gf.Product( oldCodeword, p[j] ) );
				}
				data[startIndex + checkwordsNumber - 1] = gf.Product( oldCodeword, p[checkwordsNumber - 1] );
			}
		}
	}
}
