// Stands in for the host framework's IDtmInformationExchange (what an installed DTM tells about the device type it handles).
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.FdtIntegration
{
	public interface IDtmInformationExchange
	{
		string DeviceName { get; }
		string DeviceTypeId { get; }
		string DtmName { get; }
		string DtmType { get; }
		string ProgId { get; }
		string Vendor { get; }
		string Version { get; }
		string HardwareRevision { get; }
		string SoftwareRevision { get; }
		string FdtVersion { get; }
		string FdtXml { get; }
		string FdtXmlType { get; }
		string FdtDeviceTypeXml { get; }
		IList<string> SupportedProtocols { get; }
		Icon Icon { get; }
		Bitmap Bitmap { get; }
	}
}
