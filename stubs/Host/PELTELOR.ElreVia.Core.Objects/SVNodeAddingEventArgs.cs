// Stands in for the host framework's SVNodeAddingEventArgs: a node about to be added to a structured view under a parent.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class SVNodeAddingEventArgs : EventArgs
	{
		public SVNodeAddingEventArgs(int nProjectHandle, Guid parentObjectGuid, IPastedObject pastedObject)
		{
			ProjectHandle = nProjectHandle;
			ParentObjectGuid = parentObjectGuid;
			PastedObject = pastedObject;
		}

		public int ProjectHandle { get; }

		public Guid ParentObjectGuid { get; }

		public IPastedObject PastedObject { get; }
	}
}
