/*
 * Sets the assembly and file version attributes and holds internal string constants with this
 * barcode assembly's name, product and description text.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Security;
 
[assembly: AssemblyVersion("16.1.20161.1000")]
[assembly: AssemblyFileVersion("16.1.20161.1000")] 
 
class AssemblyRef 
{ 
    internal const string AssemblyName = "LordeDex.Controls.Barcodes.v16.1"; 
    internal const string AssemblyProduct = "Infragistics Ultimate"; 
    internal const string AssemblyDescriptionBase = "Barcode Components for WPF"; 
    internal const string ProductTitleSuffix = ""; 
} 
