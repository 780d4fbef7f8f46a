// Stands in for the host framework's ISilencableMessageService.

namespace PELTELOR.ElreVia.Core
{
	public interface ISilencableMessageService
	{
		bool Silent { get; set; }
	}
}
