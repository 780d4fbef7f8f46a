// Stands in for the host framework's ILicensingInitializationReporter: the product's hook that the plug-in cache calls once licensing is initialised.

namespace PELTELOR.ElreVia.Core.Components
{
	public interface ILicensingInitializationReporter
	{
		void LicensingInitialized();
	}
}
