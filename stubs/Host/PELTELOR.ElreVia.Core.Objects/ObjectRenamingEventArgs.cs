// Stands in for the host framework's ObjectRenamingEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ObjectRenamingEventArgs : ObjectCancelEventArgs
	{
		public ObjectRenamingEventArgs(int nProjectHandle, Guid objectGuid, string stNewName)
			: base(nProjectHandle, objectGuid)
		{
			NewName = stNewName;
		}

		public string NewName { get; }
	}
}
