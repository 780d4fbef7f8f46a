// Stands in for the host framework's IBuilderConnector.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderConnector
	{
		IBuilderParameter AddParameter(long lParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValue);

		IBuilderParameterSection AddParameterSection(IBuilderStringRef name);

		void SetInterfaceName(IBuilderStringRef name);

		void SetConnectorRole(ConnectorRole role);

		void SetHostPath(int nHostPath);

		void SetConnectorId(int nConnectorId);

		void SetExplicit(bool bExplicit);

		void AddAdapter(IBuilderFixedAdapter adapter);
	}
}
