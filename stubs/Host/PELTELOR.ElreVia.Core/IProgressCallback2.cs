// Stands in for the host framework's IProgressCallback2.

namespace PELTELOR.ElreVia.Core
{
	public interface IProgressCallback2 : IProgressCallback
	{
		void TaskProgressAbsolute(string stItem, int nAbsoluteProgress);

		void NextTask(string stTask);
	}
}
