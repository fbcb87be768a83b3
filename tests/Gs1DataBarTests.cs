using System;
using System.Text;
using Infragistics.Controls.Barcodes;
using Xunit;

namespace Barcodes.Tests
{
    // Element widths between the two guards, as the control draws them; expected values from
    // ISO/IEC 24724's examples and an independent encoder (bwip-js).
    public class Gs1DataBarTests
    {
        // The pairs as the control lays them out: each row's widths up to its first zero.
        private static string Widths(byte[][] rows)
        {
            StringBuilder text = new StringBuilder();
            foreach (byte[] row in rows)
            {
                for (int i = 0; row != null && i < row.Length && row[i] != 0; i++)
                {
                    text.Append(row[i]);
                }
            }

            return text.ToString();
        }

        [Fact]
        public void Omnidirectional_GivesTheStandardsElementWidths()
        {
            Assert.Equal("113311512741112212151251211121128332121232", string.Concat(Gs1DataBarEncoder.EncodeRss14("2001234567890")));
        }

        [Fact]
        public void Limited_ChecksumSelectsTheCheckCharacter()
        {
            Assert.Equal("322232121111231121111211221121211232132222", string.Concat(Gs1DataBarEncoder.EncodeRssLimited("1501234567890")));
        }

        // (01)(3202)(15) and (01)(3202) take the compressed encodations; (01)(10) with letters where
        // a weight would stand; a 20-segment symbol takes finders A1 A2 B1 B2 C1 C2 D1 E2 F1 F2,
        // each weighting its characters in the check character.
        [Theory]
        [InlineData("0198898765432106320201234515991231", "214232121841134221113211623111164311236121112513223641131251212134211231182332141141")]
        [InlineData("01988987654321063202012345", "233141121841111231432211623111164311236121112513223641131251212134211231182322241141")]
        [InlineData("019889876543210610ABCDEFGH", "411143121841121122423211623111156211236121112513223641133221411123161211182311141324143151113461111152232")]
        [InlineData("019889876543210610abcdefghi#21jklmnopqrs", "133115121841124121151211623111148111236121112513223641143121411335112111146313511321111244223461111421251115112511164322221161311221433281114113124223411221156241224112111313162291132131124142521111192223111711")]
        public void Expanded_GivesTheElementWidthsOfTheEncodation(string data, string expected)
        {
            Assert.Equal(expected, Widths(new Gs1DataBarEncoder().EncodeRssExtended(data)));
        }

        // A character outside the GS1 set (also the first), a symbol separator, and data beyond the 252 bits of the largest symbol.
        [Theory]
        [InlineData("0198898765432106$", "$")]
        [InlineData("$10ABC", "$")]
        [InlineData("^10ABC", "^")]
        [InlineData("21abcdefghijklmnopqrstuvwxyzabcdefghijkl", "")]
        public void Expanded_RefusesDataItCannotEncode(string data, string shown)
        {
            ArgumentException error = Assert.Throws<ArgumentException>(() => new Gs1DataBarEncoder().EncodeRssExtended(data));
            Assert.Contains(shown, error.Message);
        }

        // The control keeps one encoder: data that overflows the symbol must not fail the data after it.
        [Fact]
        public void Expanded_EncodesValidDataAfterAnOverflowOnTheSameEncoder()
        {
            Gs1DataBarEncoder encoder = new Gs1DataBarEncoder();
            string expected = Widths(new Gs1DataBarEncoder().EncodeRssExtended("0198898765432106"));
            Assert.Throws<ArgumentException>(() => encoder.EncodeRssExtended(new string('x', 40)));
            Assert.Equal(expected, Widths(encoder.EncodeRssExtended("0198898765432106")));
        }
    }
}
