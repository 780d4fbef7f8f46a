// Stands in for the host framework's FDT communication manager: when a DTM asks to communicate with the devices below a device, it
// creates the communication service of the factory that matches the device (found by its [TypeGuid]) and connects it through the online
// device of the device's controller; the service answers the DTM through the DTM's callback.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	public class HostFdtCommunicationManager
	{
		/// <summary>
		/// The service that now talks for the DTM, or null when no factory matches the device or the service refused the connect request.
		/// </summary>
		public static IFdtComService Connect(IDeviceObject device, IFdtComServiceCallback dtm, string stInvokeId, string stFieldbusFrame)
		{
			foreach (Type type in ComponentManager.Singleton.FindImplementations(typeof(IFdtServiceFactory)))
			{
				IFdtServiceFactory factory = (IFdtServiceFactory)ComponentManager.Singleton.Instantiate(type);
				if (!factory.GetMatch(device))
					continue;
				IFdtServiceFactory2 factory2 = factory as IFdtServiceFactory2;
				IFdtComService service = factory2 != null ? factory2.CreateFdtService(device, dtm) : factory.CreateFdtService(device);
				IMetaObjectStub plc = ComponentManager.Singleton.GetSystemInstance<IDeviceManager10>().GetPlcDevice(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
				IOnlineDevice online = ComponentManager.Singleton.GetSystemInstance<IOnlineManager>().GetOnlineDevice(plc.ObjectGuid);
				IFdtComService2 service2 = service as IFdtComService2;
				bool bConnected = service2 != null ? service2.ConnectRequest(dtm, stInvokeId, stFieldbusFrame, online) : service.ConnectRequest(dtm, stInvokeId, stFieldbusFrame);
				return bConnected ? service : null;
			}
			return null;
		}
	}
}
