/*
 * Typed accessors for the resources embedded under "PELTELOR.ElreVia.Ethercat.Strings" in this
 * assembly. Each property looks up its own name on every read, so the property name and the
 * resource key must match exactly. A missing string resource yields null rather than an error. All
 * lookups use Culture, and the ResourceManager is created on first use and kept.
 */
namespace PELTELOR.ElreVia.Ethercat
{
	using System.Globalization;
	using System.Resources;

	/// <summary>
	/// Strongly typed access to the texts in Strings.resx.
	/// </summary>
	internal static class Strings
	{
		/// <summary>
		/// Created by the ResourceManager property on first read; the ??= takes no lock, so
		/// concurrent first reads may each create one, and the last assignment is kept.
		/// </summary>
		private static ResourceManager _resourceManager;

		/// <summary>
		/// The base name is this class's namespace plus its name, which is how the embedded
		/// resources of Strings.resx are found.
		/// </summary>
		internal static ResourceManager ResourceManager
			=> _resourceManager ??= new ResourceManager("PELTELOR.ElreVia.Ethercat.Strings", typeof(Strings).Assembly);

		/// <summary>
		/// Null leaves the choice to ResourceManager, which then uses the current UI culture;
		/// setting it changes the text of every later read.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// The only non-string resource; the object is cast to Bitmap, so a resource of another
		/// type under this name throws InvalidCastException.
		/// </summary>
		internal static System.Drawing.Bitmap Add => (System.Drawing.Bitmap)ResourceManager.GetObject(nameof(Add), Culture);

		/// <summary>
		/// GetString returns null when the key is missing for every culture in the fallback chain,
		/// so a renamed resource shows up as a null text.
		/// </summary>
		internal static string ButtonScanAssignAddress => ResourceManager.GetString(nameof(ButtonScanAssignAddress), Culture);

		internal static string ColumnScanAliasAddress => ResourceManager.GetString(nameof(ColumnScanAliasAddress), Culture);

		internal static string DeleteSDO => ResourceManager.GetString(nameof(DeleteSDO), Culture);

		internal static string DeviceAttention => ResourceManager.GetString(nameof(DeviceAttention), Culture);

		internal static string EL6224SettingsPageName => ResourceManager.GetString(nameof(EL6224SettingsPageName), Culture);

		/// <summary>
		/// This class offers no lookup by number; each numbered text is reached only through its
		/// own property.
		/// </summary>
		internal static string ErrorECATFoE_0 => ResourceManager.GetString(nameof(ErrorECATFoE_0), Culture);

		internal static string ErrorECATFoE_1 => ResourceManager.GetString(nameof(ErrorECATFoE_1), Culture);

		internal static string ErrorECATFoE_2 => ResourceManager.GetString(nameof(ErrorECATFoE_2), Culture);

		internal static string ErrorECATFoE_3 => ResourceManager.GetString(nameof(ErrorECATFoE_3), Culture);

		internal static string ErrorECATFoE_4 => ResourceManager.GetString(nameof(ErrorECATFoE_4), Culture);

		internal static string ErrorECATFoE_5 => ResourceManager.GetString(nameof(ErrorECATFoE_5), Culture);

		internal static string ErrorECATFoE_6 => ResourceManager.GetString(nameof(ErrorECATFoE_6), Culture);

		internal static string ErrorECATFoE_7 => ResourceManager.GetString(nameof(ErrorECATFoE_7), Culture);

		internal static string ErrorECATFoE_8 => ResourceManager.GetString(nameof(ErrorECATFoE_8), Culture);

		internal static string ErrorECATFoE_9 => ResourceManager.GetString(nameof(ErrorECATFoE_9), Culture);

		internal static string ErrorECATFoE_10 => ResourceManager.GetString(nameof(ErrorECATFoE_10), Culture);

		internal static string ErrorECATFoE_200 => ResourceManager.GetString(nameof(ErrorECATFoE_200), Culture);

		internal static string ErrorECATFoE_201 => ResourceManager.GetString(nameof(ErrorECATFoE_201), Culture);

		internal static string ErrorECATFoE_202 => ResourceManager.GetString(nameof(ErrorECATFoE_202), Culture);

		internal static string ErrorECATFoE_GeneralError => ResourceManager.GetString(nameof(ErrorECATFoE_GeneralError), Culture);

		internal static string ErrorImportXml => ResourceManager.GetString(nameof(ErrorImportXml), Culture);

		internal static string EtherCATSDOPageName => ResourceManager.GetString(nameof(EtherCATSDOPageName), Culture);

		internal static string MessageWriteEEprom => ResourceManager.GetString(nameof(MessageWriteEEprom), Culture);

		internal static string MessageWriteEEpromWatchdogExpired => ResourceManager.GetString(nameof(MessageWriteEEpromWatchdogExpired), Culture);

		internal static string No_Gateway => ResourceManager.GetString(nameof(No_Gateway), Culture);

		internal static string QueryImportXml => ResourceManager.GetString(nameof(QueryImportXml), Culture);

		internal static string ValueOutsideLimits => ResourceManager.GetString(nameof(ValueOutsideLimits), Culture);

		internal static string VerifyEepromFailed => ResourceManager.GetString(nameof(VerifyEepromFailed), Culture);

		internal static string xx6224SettingsPageNameFormat => ResourceManager.GetString(nameof(xx6224SettingsPageNameFormat), Culture);
	}
}
