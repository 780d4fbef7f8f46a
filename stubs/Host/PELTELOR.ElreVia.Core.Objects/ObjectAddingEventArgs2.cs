// Stands in for the host framework's ObjectAddingEventArgs2.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ObjectAddingEventArgs2 : ObjectAddingEventArgs
	{
		public ObjectAddingEventArgs2(int nProjectHandle, Guid objectGuid, string stName, IObject obj, IPastedObject2 pastedObject)
			: base(nProjectHandle, objectGuid, stName, obj)
		{
			PastedObject = pastedObject;
		}

		public IPastedObject2 PastedObject { get; private set; }
	}
}
