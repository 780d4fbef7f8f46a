// Stands in for the host framework's OnlineX509CertStates.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum OnlineX509CertStates
	{
		NotAvailable,
		NoValidCert = NotAvailable,
		Pending,
		Calculating = Pending,
		Available,
		Valid = Available
	}
}
