// Stands in for the host framework's ObjectAddingEventArgs.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ObjectAddingEventArgs
	{
		public ObjectAddingEventArgs(int nProjectHandle, Guid objectGuid, string stName, IObject obj)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
			Name = stName;
			Object = obj;
		}

		public int ProjectHandle { get; private set; }

		public Guid ObjectGuid { get; private set; }

		public string Name { get; private set; }

		public IObject Object { get; private set; }

		/// <summary>
		/// Cancels the adding; the host throws the reason.
		/// </summary>
		public void Cancel(Exception reason)
		{
			CancelReason = reason;
		}

		public Exception CancelReason { get; private set; }
	}
}
