using System.Drawing;

namespace License {
	/// <summary>
	/// Access to the icon embedded beside this file.
	/// </summary>
	internal static class Resources {

		internal static Icon Key => new Icon(typeof(Resources).Assembly.GetManifestResourceStream("License.Resources.Key.ico"));
	}
}
