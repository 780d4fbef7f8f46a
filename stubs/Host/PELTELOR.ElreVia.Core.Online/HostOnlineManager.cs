// Stands in for the host framework's online manager: the system instance of IOnlineManager; its online devices reach no controller (see HostOnlineDevice), so it downloads nothing and raises BeforeApplicationDownload only when asked to.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	[SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
	public class HostOnlineManager : IOnlineManager8
	{
		public event BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

		public event BeforeApplicationLoginEventHandler BeforeApplicationLogin;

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

		public void RaiseBeforeApplicationLogin(OnlineCancelEventArgs e)
		{
			BeforeApplicationLogin?.Invoke(this, e);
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

		private readonly Dictionary<Guid, IOnlineApplication> _applications = new Dictionary<Guid, IOnlineApplication>();

		/// <summary>
		/// One online application per application object; none is logged in unless set so.
		/// </summary>
		public IOnlineApplication GetApplication(Guid applicationGuid)
		{
			lock (_applications)
			{
				IOnlineApplication application;
				if (!_applications.TryGetValue(applicationGuid, out application))
					_applications[applicationGuid] = application = new HostOnlineApplication(applicationGuid);
				return application;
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
