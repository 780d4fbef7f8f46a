// Stands in for the host framework's IMessageService.

namespace PELTELOR.ElreVia.Core
{
	public interface IMessageService
	{
		void Error(string stMessage);

		void Information(string stMessage);
	}
}
