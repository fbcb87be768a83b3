// Stand-in for the maker's shared framework: the culture that the library formats and parses with.
using System.Globalization;

namespace Infragistics
{
	public static class CultureInfoHelper
	{
		public static CultureInfo CultureToUse
		{
			get { return CultureInfo.CurrentCulture; }
		}
	}
}
