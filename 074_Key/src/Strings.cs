/*
 * Reads the license key and expiry messages from this assembly's Strings resources, one property
 * per entry, with the property's name as the key.
 */
using System.Globalization;
using System.Resources;

namespace Key
{
	/// <summary>
	/// Acceso a los textos de Strings.resx.
	/// </summary>
	internal static class Strings
	{
    static ResourceManager _resourceManager;

    internal static ResourceManager ResourceManager
    {
      get
      {
        // The ??= assignment creates the manager only on the first read and returns the cached one
        // afterwards.
        return _resourceManager ??= new ResourceManager("Key.Strings", typeof(Strings).Assembly);
      }
    }

    /// <summary>
    /// When null, the current UI culture is used; set it to read the messages in another language.
    /// </summary>
    internal static CultureInfo Culture { get; set; }

    internal static string LicenseKey_IncorrectKeySoftware => ResourceManager.GetString(nameof(LicenseKey_IncorrectKeySoftware), Culture);

    internal static string LicenseKey_InformationNotFound => ResourceManager.GetString(nameof(LicenseKey_InformationNotFound), Culture);

    internal static string LicenseKey_InvalidDays => ResourceManager.GetString(nameof(LicenseKey_InvalidDays), Culture);

    internal static string LicenseKey_InvalidFormatKey => ResourceManager.GetString(nameof(LicenseKey_InvalidFormatKey), Culture);

    internal static string LicenseKey_InvalidSerialNumber => ResourceManager.GetString(nameof(LicenseKey_InvalidSerialNumber), Culture);

    internal static string LicenseKey_InvalidVersion => ResourceManager.GetString(nameof(LicenseKey_InvalidVersion), Culture);

    /// <summary>
    /// Like the others, this is looked up again on each access and is null when the entry is
    /// missing.
    /// </summary>
    internal static string SoftwareInformation_KeyExpired => ResourceManager.GetString(nameof(SoftwareInformation_KeyExpired), Culture);
  }
}
