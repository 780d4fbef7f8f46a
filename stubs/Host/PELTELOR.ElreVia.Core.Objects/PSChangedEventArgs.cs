// Stands in for the host framework's PSChangedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class PSChangedEventArgs : EventArgs
	{
		public PSChangedEventArgs(IPSChange[] changes)
		{
			Changes = changes;
		}

		public IPSChange[] Changes { get; }
	}
}
