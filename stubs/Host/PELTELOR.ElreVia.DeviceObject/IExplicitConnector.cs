// Stands in for the host framework's IExplicitConnector.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IExplicitConnector : IConnector, PELTELOR.ElreVia.Core.Objects.IObject
	{
		PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

		IDriverInfo DriverInfo { get; }

		string[] GetPossibleInterfacesForInsert(int nIndex);
	}
}
