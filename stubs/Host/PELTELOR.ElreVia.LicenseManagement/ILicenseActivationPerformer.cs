// Stands in for the host framework's ILicenseActivationPerformer.

namespace PELTELOR.ElreVia.LicenseManagement
{
	public interface ILicenseActivationPerformer
	{
		void ActivateLicense(PELTELOR.ElreVia.Core.Online.IOnlineDevice5 onlineDevice, string stTicket, string stUrl, string[] licenseNames);
	}
}
