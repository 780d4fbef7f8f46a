// Stands in for the host framework's SecurityScreenNotification.

namespace PELTELOR.ElreVia.Core.Security
{
	public enum SecurityScreenNotification
	{
		Activate,
		Passivate,
		Online,
		WarnIfExpired
	}
}
