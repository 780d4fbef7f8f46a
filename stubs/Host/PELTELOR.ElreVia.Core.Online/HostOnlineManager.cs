// Stands in for the host framework's online manager: the system instance of IOnlineManager; its online devices reach no controller (see HostOnlineDevice), so it downloads nothing and raises BeforeApplicationDownload only when asked to.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	[SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
	public class HostOnlineManager : IOnlineManager8, IOnlineManager14, IOnlineManager5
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

		public event AfterApplicationLoginEventHandler AfterApplicationLogin;

		public event AfterApplicationLogoutEventHandler AfterApplicationLogout;

		/// <summary>
		/// The stand-in logs in to no controller; the host's login and logout are told by these.
		/// </summary>
		public void RaiseAfterApplicationLogin(OnlineEventArgs e)
		{
			AfterApplicationLogin?.Invoke(this, e);
		}

		public void RaiseAfterApplicationLogout(OnlineEventArgs e)
		{
			AfterApplicationLogout?.Invoke(this, e);
		}

		public event AfterDeviceLoginEventHandler AfterDeviceLogin;

		public void RaiseAfterDeviceLogin(OnlineEventArgs e)
		{
			AfterDeviceLogin?.Invoke(this, e);
		}

		public event AfterDeviceLogoutEventHandler AfterDeviceLogout;

		public void RaiseAfterDeviceLogout(OnlineEventArgs e)
		{
			AfterDeviceLogout?.Invoke(this, e);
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
					_onlineDevices[deviceObjectGuid] = device = new HostOnlineDevice { DeviceObjectGuid = deviceObjectGuid };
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
			return new HostOnlineDevice { DeviceObjectGuid = deviceObjectGuid };
		}

		/// <summary>
		/// A watch reads a variable from the controller; none is connected.
		/// </summary>
		public IOnlineVarRef CreateWatch(PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef)
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		/// <summary>
		/// The stand-in has no gateway drivers installed, so it knows no gateways either.
		/// </summary>
		public IGatewayDriver[] GetGatewayDrivers()
		{
			return new IGatewayDriver[0];
		}

		public IGatewayDriver GetGatewayDriver(Guid driverGuid)
		{
			return null;
		}

		public IGateway AddGateway(string stName, Guid driverGuid, IGatewayParams parameters)
		{
			return AddGateway(stName, Guid.NewGuid(), driverGuid, parameters);
		}

		public IGateway AddGateway(string stName, Guid gatewayGuid, Guid driverGuid, IGatewayParams parameters)
		{
			throw new ArgumentException("No gateway driver is installed with the guid " + driverGuid, "driverGuid");
		}

		public void RemoveGateway(Guid gatewayGuid)
		{
			throw new ArgumentException("No gateway has the guid " + gatewayGuid, "gatewayGuid");
		}

		private readonly List<ITemporaryLoginCredentialsContext> _credentialsContexts = new List<ITemporaryLoginCredentialsContext>();

		/// <summary>
		/// The contexts that are asked for credentials at a login, the latest first.
		/// </summary>
		public IEnumerable<ITemporaryLoginCredentialsContext> CredentialsContexts
		{
			get
			{
				lock (_credentialsContexts)
					return _credentialsContexts.AsEnumerable().Reverse().ToArray();
			}
		}

		public IDisposable SetTemporaryLoginCredentialsContext(ITemporaryLoginCredentialsContext context)
		{
			lock (_credentialsContexts)
				_credentialsContexts.Add(context);
			return new Subscription(() => { lock (_credentialsContexts) _credentialsContexts.Remove(context); });
		}

		private class Subscription : IDisposable
		{
			private Action _end;

			public Subscription(Action end)
			{
				_end = end;
			}

			public void Dispose()
			{
				_end?.Invoke();
				_end = null;
			}
		}

		public IOnlineDevice CreateOnlineDevice(string stGatewayName, IDeviceAddress deviceAddress)
		{
			return new HostOnlineDevice();
		}

		/// <summary>
		/// The applications that are set logged in; the stand-in has no simulation.
		/// </summary>
		public IOnlineApplication[] GetLoggedInApplications(bool bIncludeSimulation)
		{
			lock (_applications)
				return _applications.Values.Where(application => application.IsLoggedIn).ToArray();
		}
	}
}
