// Stands in for the host framework's IFdtCreateDevDescFactory (makes device descriptions for imported DTMs of a bus).
using System;
using System.Xml;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	/// <summary>
	/// HostDtmCatalogue uses an implementation whose GetBusCategory is among a DTM's protocols,
	/// then calls its AddDtmToDeviceRepository.
	/// </summary>
	public interface IFdtCreateDevDescFactory
	{
		Guid GetBusCategory { get; }

		bool UsesStandardFdtBusAddressMechanism { get; }

		bool ProvidesOwnBusAddressParameter { get; }

		bool IsPrimaryFactory { get; }

		string BusSpecificAddressName { get; }

		bool ValidateBusAddress(string stBusAddress);

		void SetBusAddressToDeviceObject(IParameterSet2 paramSet, string stBusAddress);

		IDeviceIdentification AddDtmToDeviceRepository(object info, int nDeviceTypeIndex, string stPathForTemporaryDevdesc);

		string GetXmlForSettingNewBusAddress(XmlDocument dtmParameter, string stNewBusAddress);

		string ParseBusAddressFromParameterXml(XmlDocument dtmParameterXml);

		string GetCurrentBusAddressFromDeviceObject(int nProjectHandle, Guid objectGuid);
	}
}
