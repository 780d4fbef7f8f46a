// Stands in for the host framework's IIoProvider: a connector or device that provides I/O, with its module address and application.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IIoProvider
	{
		void GetModuleAddress(out uint nModuleType, out uint nInstance);

		IMetaObject GetApplication();

		IIoProvider Parent { get; }

		int TypeId { get; }

		IIoProvider[] Children { get; }

		IMetaObject GetMetaObject();

		IParameterSet ParameterSet { get; }
	}
}
