// Stands in for the host framework's DTM catalogue: a DTM installed on the machine (a device's driver, not rebuilt) is added to the
// device repository by the device description factory that supports the DTM's protocols; the factory makes the description from what
// the DTM tells of its device type.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.FdtCommunicationManager;

namespace PELTELOR.ElreVia.FdtIntegration
{
	public static class HostDtmCatalogue
	{
		/// <summary>
		/// The id of the description made for the DTM's device type of the index given (written into the folder given as well, when it
		/// exists), or null when no factory supports the DTM's protocols or the factory fails.
		/// </summary>
		public static IDeviceIdentification AddDtm(IDtmInformationExchange dtm, int nDeviceTypeIndex, string stPathForTemporaryDevdesc)
		{
			List<Guid> protocols = dtm.SupportedProtocols.Select(stProtocol => new Guid(stProtocol)).ToList();
			foreach (Type type in ComponentManager.Singleton.FindImplementations(typeof(IFdtCreateDevDescFactory)))
			{
				IFdtCreateDevDescFactory factory = (IFdtCreateDevDescFactory)ComponentManager.Singleton.Instantiate(type);
				IFdtCreateDevDescFactory3 factory3 = factory as IFdtCreateDevDescFactory3;
				if (factory3 != null ? factory3.CheckRequiredProtocols(protocols) == FdtProtocolSupport.Supported : protocols.Contains(factory.GetBusCategory))
					return factory.AddDtmToDeviceRepository(dtm, nDeviceTypeIndex, stPathForTemporaryDevdesc);
			}
			return null;
		}
	}
}
