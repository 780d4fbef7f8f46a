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

		/// <summary>
		/// The changes of the node with the action; the stand-in records no persistent changes apart from these.
		/// </summary>
		public IPSChange[] FindChanges(IPSNode node, FindChangesFlags flags, PSChangeAction action)
		{
			if ((flags & FindChangesFlags.PersistentChange) != 0)
				return new IPSChange[0];
			return Array.FindAll(Changes, change => change.AffectedNode == node && change.Action == action);
		}
	}
}
