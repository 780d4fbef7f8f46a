// Stands in for the host framework's ObjectNameInvalidException.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ObjectNameInvalidException : Exception
	{
		public ObjectNameInvalidException(int nProjectHandle, Guid objectGuid, string stName)
			: base("The name is not valid for the object: " + stName)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
		}

		public int ProjectHandle { get; private set; }

		public Guid ObjectGuid { get; private set; }
	}
}
