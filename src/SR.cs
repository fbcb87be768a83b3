/*
 * Maps message keys to fixed English texts, and GetString looks each text up by its key.
 * XamBarcode reads the "InvalidData" text once, as the default of ErrorMessageText. Texts with
 * {0}, {1} or {2} are composite format strings whose placeholders are returned unfilled.
 */
using System.Collections.Generic;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Holds the texts of the messages that the barcodes show.
    /// </summary>
    internal static class SR
    {
        /// <summary>
        /// Keys are matched case-sensitively by the default comparer. The collection initializer
        /// calls Add, so a duplicate key throws the first time the class is used.
        /// </summary>
        private static readonly Dictionary<string, string> Strings = new Dictionary<string, string>
        {
            { "InvalidData", "The data cannot be encoded by this barcode." },
            { "InvalidDimension", "The bars are narrower than one pixel: with BarsFillMode EnsureEqualSize and Stretch None, XDimension must give at least one pixel." },
            { "InvalidPropertyValue", "The value of {0} must be between {1} and {2}." },
            { "InvalidHeight", "The {0} rows of the barcode do not fit in a height of {1} pixels." },
            { "InvalidWidth", "The {0} columns of the barcode do not fit in a width of {1} pixels." },
            { "SmallSize", "The barcode does not fit in {0} x {1} pixels." },
            { "PDF417InvalidRowsColumnsCombination", "{0} rows and {1} columns cannot hold the data and the error correction." },
            { "EncodingError", "The data cannot be encoded." },
            { "InvalidAI", "The data holds an invalid application identifier." },
            { "InvalidCharacter", "The character '{0}' is not valid; the valid characters are {1}" },
            { "NotSupportedEncoding", "The {0} {1} is not supported." },
            { "InvalidVersion", "The data does not fit in the chosen version." },
            { "WrongCompactionMode", "The data cannot be encoded in the {0} mode." },
            { "CountryError", "The country code is not a valid number." },
            { "ServiceClassError", "The service class is not a valid number." },
            { "PrimaryMessageError", "The primary message is not valid." },
            { "InvalidPostalCode", "The postal code is not valid for the chosen mode." }
        };

        /// <summary>
        /// Returns the text of the key.
        /// </summary>
        public static string GetString(string name)
        {
            // An unknown key throws KeyNotFoundException and a null key throws
            // ArgumentNullException. For example, "InvalidPropertyValue" returns its text with the
            // {0}, {1} and {2} placeholders still in it.
            return Strings[name];
        }
    }
}
