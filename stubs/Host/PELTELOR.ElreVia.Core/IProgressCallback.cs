// Stands in for the host framework's IProgressCallback.

namespace PELTELOR.ElreVia.Core
{
	public interface IProgressCallback
	{
		bool Abortable { get; set; }

		bool Aborting { get; }

		void NextTask(string stTask, int nItems, string stUnit);

		void TaskProgress(string stItem);

		void TaskProgress(string stItem, int nCompleted);

		void Finish();
	}
}
