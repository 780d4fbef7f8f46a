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
	}
}
