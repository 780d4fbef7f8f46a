// Stands in for the host framework's resource manager: it reads resources embedded in the assembly of the given type.
using System;
using System.Drawing;
using System.IO;

namespace PELTELOR.ElreVia.Core
{
	public class HostResourceManager : IResourceManager
	{
		public Icon GetIcon(Type type, string stResourceName)
		{
			using (Stream stream = type.Assembly.GetManifestResourceStream(stResourceName))
			{
				return stream != null ? new Icon(stream) : null;
			}
		}

		/// <summary>
		/// Reads the string from the resources named after the given type (e.g. its Strings.resx), or null when it has none.
		/// </summary>
		public string GetString(Type type, string stResourceName)
		{
			try
			{
				return new System.Resources.ResourceManager(type.FullName, type.Assembly).GetString(stResourceName);
			}
			catch (System.Resources.MissingManifestResourceException)
			{
				return null;
			}
		}

		public Bitmap GetBitmap(Type type, string stResourceName)
		{
			using (Stream stream = type.Assembly.GetManifestResourceStream(stResourceName))
			{
				return stream != null ? new Bitmap(stream) : null;
			}
		}
	}
}
