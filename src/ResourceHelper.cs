using System;
using System.IO;
using System.Reflection;
using System.Windows.Resources;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
	/// This is a helper class to obtain resource bytes from files embedded in the resource collection.
	/// </summary>
	public class ResourceHelper
    {
		private static Assembly assembly;
		private static string prefix;

		private static Stream GetResource(string filename)
		{
			// set assembly to caller assembly
			Type type = typeof(XamQRCodeBarcode);

			if (assembly == null)
				assembly = Assembly.GetCallingAssembly();

			if (prefix == null)
				prefix = type.Namespace + ".Resources.";

		    return assembly.GetManifestResourceStream(prefix + filename);
		}

        /// <summary>
        /// Gets byte array of embeded resource
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
		public static byte[] GetResourceBytes(string filename)
		{
            using (MemoryStream ms = new MemoryStream())
            {
                using (Stream str = GetResource(filename + ".dat"))
                {
                    if (str == null)
                        throw new InvalidOperationException("Resource is not found.");

                    var buffer = new byte[str.Length];
                    int bytes_read;
                    while ((bytes_read = str.Read(buffer, 0, buffer.Length)) != 0)
                        ms.Write(buffer, 0, bytes_read);

                    return ms.ToArray();
                }
            }
		}
    }
}
