// Stand-in for the maker's licensing framework. It grants no licence: the provider refuses every
// control, so Utilities.ValidateLicense throws LicenseException as a refused licence does.
using System;
using System.ComponentModel;

namespace Infragistics.Windows.Licensing
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class UltraLicenseAttribute : Attribute
	{
		public UltraLicenseAttribute(string productName, WpfProductType productType)
		{
		}

		public enum WpfProductType
		{
			VisualizationEditions,
			XamEanUpcBarcode,
			WPF,
			Indigo,
			Windows
		}
	}

	public class UltraLicenseProvider : LicenseProvider
	{
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			if (allowExceptions)
			{
				throw new LicenseException(type, instance);
			}
			return null;
		}
	}
}

namespace Infragistics.Windows
{
	public static class Utilities
	{
		public static void ValidateLicense(Type type, object instance)
		{
			LicenseManager.Validate(type, instance);
		}
	}
}
