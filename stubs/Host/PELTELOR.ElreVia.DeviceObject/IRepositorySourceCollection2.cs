// Stands in for the host framework's IRepositorySourceCollection2.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IRepositorySourceCollection2 : IRepositorySourceCollection
	{
		void MoveRepositorySource(IRepositorySource source, int nIndex);
	}
}
