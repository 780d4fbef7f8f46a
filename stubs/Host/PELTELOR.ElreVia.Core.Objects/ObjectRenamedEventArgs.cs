// Stands in for the host framework's ObjectRenamedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ObjectRenamedEventArgs : ObjectEventArgs
	{
		public ObjectRenamedEventArgs(int nProjectHandle, Guid objectGuid, string stOldName, string stNewName)
			: base(nProjectHandle, objectGuid)
		{
			OldName = stOldName;
			NewName = stNewName;
		}

		public string OldName { get; }

		public string NewName { get; }
	}
}
