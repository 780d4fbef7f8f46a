/*
 * Supplies the localized captions, labels and error texts of the license command and form from
 * this assembly's Strings resources. Each property reads the entry named like itself.
 */
using System.Globalization;
using System.Resources;

namespace License {
	/// <summary>
	/// Access to the texts of Strings.resx.
	/// </summary>
	internal static class Strings {

		private static ResourceManager resourceManager;

		/// <summary>
		/// Created on first access and then reused. The base name must match the embedded resource
		/// name, or every lookup throws MissingManifestResourceException.
		/// </summary>
		internal static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("License.Strings", typeof(Strings).Assembly));

		/// <summary>
		/// When null, lookups follow the current UI culture.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// Each read performs a fresh lookup with the current Culture.
		/// </summary>
		internal static string LicenseCommand_Caption => ResourceManager.GetString(nameof(LicenseCommand_Caption), Culture);

		internal static string LicenseCommand_Description => ResourceManager.GetString(nameof(LicenseCommand_Description), Culture);

		internal static string LicenseForm_Caption => ResourceManager.GetString(nameof(LicenseForm_Caption), Culture);

		internal static string LicenseForm_Company => ResourceManager.GetString(nameof(LicenseForm_Company), Culture);

		internal static string LicenseForm_SerialNumber => ResourceManager.GetString(nameof(LicenseForm_SerialNumber), Culture);

		internal static string LicenseForm_SoftwareKey => ResourceManager.GetString(nameof(LicenseForm_SoftwareKey), Culture);

		internal static string LicenseForm_OK => ResourceManager.GetString(nameof(LicenseForm_OK), Culture);

		internal static string LicenseForm_Cancel => ResourceManager.GetString(nameof(LicenseForm_Cancel), Culture);

		internal static string LicenseForm_OpenedProject => ResourceManager.GetString(nameof(LicenseForm_OpenedProject), Culture);

		internal static string LicenseForm_LicenseUpdateError => ResourceManager.GetString(nameof(LicenseForm_LicenseUpdateError), Culture);
	}
}
