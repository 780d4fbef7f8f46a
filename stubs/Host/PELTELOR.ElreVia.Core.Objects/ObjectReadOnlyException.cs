// Stands in for the host framework's ObjectReadOnlyException.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ObjectReadOnlyException : Exception
	{
		public ObjectReadOnlyException(int nProjectHandle, Guid objectGuid, string stName)
			: base("The object is read-only: " + stName)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
		}

		public int ProjectHandle { get; private set; }

		public Guid ObjectGuid { get; private set; }
	}
}
