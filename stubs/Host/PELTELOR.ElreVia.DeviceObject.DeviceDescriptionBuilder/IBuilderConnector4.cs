// Stands in for the host framework's IBuilderConnector4.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderConnector4 : IBuilderConnector3
	{
		void SetHideInStatusPage(bool bHide);
	}
}
