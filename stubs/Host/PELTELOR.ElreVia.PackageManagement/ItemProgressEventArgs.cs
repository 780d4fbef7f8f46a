// Stands in for the host framework's ItemProgressEventArgs.
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
	public class ItemProgressEventArgs : CancelEventArgs
	{
		public ItemProgressEventArgs(string currentComponent, string currentItem, int finishedItems, int totalItems)
		{
			CurrentComponent = currentComponent;
			CurrentItem = currentItem;
			FinishedItems = finishedItems;
			TotalItems = totalItems;
		}

		public string CurrentComponent { get; }

		public string CurrentItem { get; }

		public int FinishedItems { get; }

		public int TotalItems { get; }
	}
}
