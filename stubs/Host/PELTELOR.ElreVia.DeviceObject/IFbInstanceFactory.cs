// Stands in for the host framework's IFbInstanceFactory.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IFbInstanceFactory
	{
		void ReInit(int nProjectHandle, Guid appGuid);

		void CleanUp();

		string FBInstanceDiagnosis(IMetaObject mo, IIoProvider ioProvider, out ILibManItem outlibItem);
	}
}
