// Stands in for the host framework's MetaObjectCancelEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class MetaObjectCancelEventArgs : EventArgs
	{
		public MetaObjectCancelEventArgs(IMetaObject metaObject)
		{
			MetaObject = metaObject;
		}

		public IMetaObject MetaObject { get; private set; }

		/// <summary>
		/// Set by a protector that refuses the change.
		/// </summary>
		public Exception Exception { get; set; }

		public int ProjectHandle => MetaObject.ProjectHandle;

		public Guid ObjectGuid => MetaObject.ObjectGuid;

		public void Cancel(Exception reason)
		{
			Exception = reason;
		}
	}
}
