// Stands in for the host framework's PostInstallActionProgressEventArgs.
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
	public class PostInstallActionProgressEventArgs : CancelEventArgs
	{
		public string CurrentComponent { get; set; }

		public int FinishedComponents { get; set; }

		public int TotalComponents { get; set; }

		public string CurrentAction { get; set; }

		public int FinishedActions { get; set; }

		public int TotalActions { get; set; }
	}
}
