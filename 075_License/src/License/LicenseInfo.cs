/*
 * Stores, under the user option root, whether license configuration has already been attempted.
 * The option key is a sub-key named by LicenseKeyGuid. It is created on first use and cached in a
 * static field shared by all instances. Reading gives false when the value is missing or is not a
 * bool.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Options;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;

namespace License {
	[TypeGuid("{d67f1ff3-1438-43bd-b2b2-840743249d07}")]
	public class LicenseInfo : ILicenseInfo {

		private const string TryConfigurateLicenseValueName = "TryConfigurateLicense";
		private const string LicenseKeyGuid = "44a6f6bf-d0f9-45f2-b7f1-d72f40e80bbd";

		public bool AlreadyTryConfigLicense {
			get =>
				ConfigLicenseKeyInternal.HasValue(TryConfigurateLicenseValueName, typeof(bool)) && (bool)ConfigLicenseKeyInternal[TryConfigurateLicenseValueName];
			set => ConfigLicenseKeyInternal[TryConfigurateLicenseValueName] = value;
		}


		private static PELTELOR.ElreVia.Core.Options.IOptionKey configLicenseKey = null;
		private static IOptionKey ConfigLicenseKeyInternal {
			get {
				if (configLicenseKey == null) {
					// The first access resolves OptionStorage through AP.Deps, which triggers
					// dependency injection if it has not run yet.
					configLicenseKey = AP.Deps.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(LicenseKeyGuid);
				}
				return configLicenseKey;
			}
		}
	}
}
