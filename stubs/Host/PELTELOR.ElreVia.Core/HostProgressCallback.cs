// Stands in for the host framework's progress display of a lengthy operation: it keeps the task and item last reported, and Abort sets Aborting.

namespace PELTELOR.ElreVia.Core
{
	public class HostProgressCallback : IProgressCallback2
	{
		public bool Abortable { get; set; }

		public bool Aborting { get; private set; }

		public string Task { get; private set; }

		public string Item { get; private set; }

		public bool Finished { get; private set; }

		public void NextTask(string stTask, int nItems, string stUnit)
		{
			Task = stTask;
		}

		public void NextTask(string stTask)
		{
			Task = stTask;
		}

		public void TaskProgressAbsolute(string stItem, int nAbsoluteProgress)
		{
			Item = stItem;
		}

		public void TaskProgress(string stItem)
		{
			Item = stItem;
		}

		public void TaskProgress(string stItem, int nCompleted)
		{
			Item = stItem;
		}

		public void Finish()
		{
			Finished = true;
		}

		public void Abort()
		{
			Aborting = Abortable;
		}
	}
}
