// Stands in for the host framework's online manager: the system instance of IOnlineManager; its online devices reach no controller (see HostOnlineDevice), so it downloads nothing and raises BeforeApplicationDownload only when asked to.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	[SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
	public class HostOnlineManager : IOnlineManager
	{
		public event BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

		public IGateway GetGateway(System.Guid gatewayGuid)
		{
			return null;
		}

		public IGateway[] GetGateways()
		{
			return new IGateway[0];
		}

		public void RaiseBeforeApplicationDownload(OnlineCancelEventArgs e)
		{
			BeforeApplicationDownload?.Invoke(this, e);
		}

		private readonly Dictionary<Guid, IOnlineDevice> _onlineDevices = new Dictionary<Guid, IOnlineDevice>();

		/// <summary>
		/// One online device per device object; the stand-in's devices reach no controller.
		/// </summary>
		public IOnlineDevice GetOnlineDevice(Guid deviceObjectGuid)
		{
			lock (_onlineDevices)
			{
				IOnlineDevice device;
				if (!_onlineDevices.TryGetValue(deviceObjectGuid, out device))
					_onlineDevices[deviceObjectGuid] = device = new HostOnlineDevice();
				return device;
			}
		}

		public IOnlineDevice CreateOnlineDevice(Guid deviceObjectGuid)
		{
			return new HostOnlineDevice();
		}

		public IOnlineDevice CreateOnlineDevice(string stGatewayName, IDeviceAddress deviceAddress)
		{
			return new HostOnlineDevice();
		}
	}
}
