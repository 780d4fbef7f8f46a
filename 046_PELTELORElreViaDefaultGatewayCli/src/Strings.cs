/*
 * Gives typed access to five localized error texts of the gateway client. Each property looks its
 * key up through one ResourceManager bound to this assembly's Strings resources, in the culture
 * held in Culture. A key that is in no fallback culture returns null.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Access to the texts of Strings.resx.
	/// </summary>
	internal static class Strings
	{
		static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DefaultGatewayClient.Strings", typeof(Strings).Assembly)); }
		}

		/// <summary>
		/// While this is null, lookups use the current UI culture, as ResourceManager.GetString
		/// does.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		internal static string ErrGwClientDllNotFound { get { return ResourceManager.GetString("ErrGwClientDllNotFound", Culture); } }

		internal static string ErrGwClientDllInvalid { get { return ResourceManager.GetString("ErrGwClientDllInvalid", Culture); } }

		internal static string ErrGwClientDllFeatureNotSupported { get { return ResourceManager.GetString("ErrGwClientDllFeatureNotSupported", Culture); } }

		internal static string ErrGwConnectionClosed { get { return ResourceManager.GetString("ErrGwConnectionClosed", Culture); } }

		internal static string ErrGwDriverInvalid { get { return ResourceManager.GetString("ErrGwDriverInvalid", Culture); } }
	}
}
