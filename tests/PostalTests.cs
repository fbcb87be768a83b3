using Infragistics.Controls.Barcodes;
using Xunit;

namespace Barcodes.Tests
{
	public class PostalTests
	{
		// USPS-B-3200's examples: tracking code 01234567094987654321 with each routing code length.
		[Theory]
		[InlineData("", "ATTFATTDTTADTAATTDTDTATTDAFDDFADFDFTFFFFFTATFAAAATDFFTDAADFTFDTDT")]
		[InlineData("01234", "DTTAFADDTTFTDTFTFDTDDADADAFADFATDDFTAAAFDTTADFAAATDFDTDFADDDTDFFT")]
		[InlineData("012345678", "ADFTTAFDTTTTFATTADTAAATFTFTATDAAAFDDADATATDTDTTDFDTDATADADTDFFTFA")]
		[InlineData("01234567891", "AADTFFDFTDADTAADAATFDTDDAAADDTDTTDAFADADDDTFFFDDTTTADFAAADFTDAADA")]
		public void IntelligentMail_BarsMatchStandardExamples(string routingCode, string bars)
		{
			Assert.Equal(bars, IntelligentMailEncoder.GetBarcodeLetters(routingCode, "01234567094987654321"));
		}

		// The codewords of this tracking code need quotients with zeros inside (long division).
		[Fact]
		public void IntelligentMail_LongDivisionKeepsInnerZeros()
		{
			Assert.Equal("DDTTATADFADTTTFTDAFDDDAATFTDDFAAFDFATDDFTFTADDFAAAFFDATFFFDDDFADA",
				IntelligentMailEncoder.GetBarcodeLetters("", "70306634336110305446"));
		}

		[Theory]
		[InlineData("LU178XE", 'U')]
		[InlineData("SN34RD1A", 'K')]
		public void RoyalMail_CheckCharacter(string postcode, char check)
		{
			Assert.Equal(check, RoyalMailAlgorithm.GenerateCheckSum(postcode));
		}
	}
}
