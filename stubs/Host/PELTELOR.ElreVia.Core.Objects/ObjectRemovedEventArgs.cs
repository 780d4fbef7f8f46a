// Stands in for the host framework's ObjectRemovedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ObjectRemovedEventArgs : EventArgs
	{
		public ObjectRemovedEventArgs(IMetaObject metaObject)
		{
			MetaObject = metaObject;
		}

		public IMetaObject MetaObject { get; }
	}
}
