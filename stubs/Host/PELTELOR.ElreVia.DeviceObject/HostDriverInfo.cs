// Stands in for the host framework's driver info of a PLC: its I/O application is the one set on it, else the first application below
// the device (the one the host adds with the PLC's logic). The stand-in's devices need no bus cycle task or required libraries.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostDriverInfo : IDriverInfo2
	{
		private readonly IDeviceObject _device;

		private Guid _ioApplication;

		public HostDriverInfo(IDeviceObject device)
		{
			_device = device;
		}

		public string BusCycleTask { get; set; }

		public IRequiredLibsList RequiredLibs => null;

		public bool CanSetIoApplication => true;

		public Guid IoApplication
		{
			get
			{
				IMetaObject device = _device.MetaObject;
				if (_ioApplication != Guid.Empty || device == null)
					return _ioApplication;
				IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
				Queue<Guid> objects = new Queue<Guid>(device.SubObjectGuids);
				while (objects.Count > 0)
				{
					IMetaObjectStub stub = objectMgr.GetMetaObjectStub(device.ProjectHandle, objects.Dequeue());
					if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
						return stub.ObjectGuid;
					if (!typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
						foreach (Guid child in stub.SubObjectGuids)
							objects.Enqueue(child);
				}
				return Guid.Empty;
			}
			set { _ioApplication = value; }
		}
	}
}
