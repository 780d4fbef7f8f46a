// Stands in for the host framework's IParameter4.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameter4 : IParameter
	{
		void SetDownload(bool bDownload);
	}
}
