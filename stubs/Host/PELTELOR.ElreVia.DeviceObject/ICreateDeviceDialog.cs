// Stands in for the host framework's ICreateDeviceDialog.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ICreateDeviceDialog
	{
		event EventHandler DeviceCreated;

		Guid CreatedDevice { get; }

		void ChangeTarget(IMetaObject target);
	}
}
