// Stands in for the host framework's ComponentProgressEventArgs.
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
	public class ComponentProgressEventArgs : CancelEventArgs
	{
		public ComponentProgressEventArgs(string currentComponent, int finishedComponents, int totalComponents)
		{
			CurrentComponent = currentComponent;
			FinishedComponents = finishedComponents;
			TotalComponents = totalComponents;
		}

		public string CurrentComponent { get; }

		public int FinishedComponents { get; }

		public int TotalComponents { get; }
	}
}
