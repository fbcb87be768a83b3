using System.Runtime.CompilerServices;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Specifies type for <see cref="XamGS1Barcode.CodeType"/> parameter.
	/// </summary>
    [DontHide()]
	public enum GS1CodeType
	{
		/// <summary>
		/// GS1 DataBar Omnidirectional type:<br/>
		/// * 14-digit numeric data.<br/>
		/// * Omnidirectional (readable from any angle).<br/>
		/// * (01) AI - Global Trade Item Number (GTIN).<br/>
		/// </summary>
		Omnidirectional,

		/// <summary>
		/// GS1 DataBar Stacked Omnidirectional type:<br/>
		/// * 14-digit numeric data.<br/>
		/// * Omnidirectional (readable from any angle).<br/>
		/// * Stacked barcode (in two rows).<br/>
		/// * (01) AI - Global Trade Item Number (GTIN).<br/>
		/// </summary>
		StackedOmnidirectional,

		/// <summary>
		/// GS1 DataBar Expanded type:<br/>
		/// * GS1 Application Identifier data (numeric and alphanumeric).<br/>
		/// * Scannable in any direction (omni-directional).<br/>
		/// </summary>
		Expanded,

		/// <summary>
		/// GS1 DataBar Truncated type:<br/>
		/// * 13-digit data.<br/>
		/// * Scannable in any direction (omni-directional).<br/>
		/// * (01) AI - Global Trade Item Number (GTIN).<br/>
		/// </summary>
		Truncated,

		/// <summary>
		/// GS1 DataBar Stacked type:<br/>
		/// * 13-digit data.<br/>
		/// * Stacked barcode (in two rows).<br/>
		/// * Scannable in any direction (omni-directional).<br/>
		/// * (01) AI - Global Trade Item Number (GTIN).<br/>
		/// </summary>
		Stacked,

		/// <summary>
		/// GS1 DataBar Limited type:<br/>
		/// * 13-digit data.<br/>
		/// * Not scannable in a straight line, this type should not wrap around a curved product.<br/>
		/// </summary>
		Limited,
	}
}
