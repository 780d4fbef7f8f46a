// Stands in for the host framework's IFdtAdditionalControl (a bus's own settings shown beside a DTM).
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.FdtIntegration
{
	public interface IFdtAdditionalControl
	{
		event FdtAdditionalControlIsModifed IsModified;

		UserControl GetControl();

		void UpdateControlStates(bool bEnable);

		XmlDocument SaveCustomParameter(IConnector connector, XmlDocument dtmParameterXml);
	}
}
