// Stand-in for the maker's shared framework: the marker attributes that src/ puts on its types and
// members (obfuscation and widget-generation hints). They take their arguments and do nothing else.
using System;

namespace Infragistics
{
	public sealed class DontHideAttribute : Attribute
	{
	}

	public sealed class DontObfuscateAttribute : Attribute
	{
	}

	public sealed class JAVASuppressWidgetMemberAttribute : Attribute
	{
	}

	public sealed class WidgetDefaultStringAttribute : Attribute
	{
		public WidgetDefaultStringAttribute(string value)
		{
		}
	}

	public sealed class WidgetDefaultNumberAttribute : Attribute
	{
		public WidgetDefaultNumberAttribute(double value)
		{
		}
	}

	public sealed class WidgetModuleAttribute : Attribute
	{
		public WidgetModuleAttribute(string name)
		{
		}
	}

	public sealed class MainWidgetAttribute : Attribute
	{
		public MainWidgetAttribute(string name)
		{
		}
	}
}
