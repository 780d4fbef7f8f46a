// Stands in for the host framework's online manager: the system instance of IOnlineManager; its applications run on a plain simulated controller (HostOnlineApplication), logged in by the login command (HostMultipleDownloadCommand); it has one gateway driver (TCP/IP, HostTcpGatewayDriver) and keeps the gateways added with it.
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

		private readonly List<IGatewayDriver> _drivers = new List<IGatewayDriver> { new HostTcpGatewayDriver() };

		private readonly List<IGateway> _gateways = new List<IGateway>();

		public IGateway GetGateway(System.Guid gatewayGuid)
		{
			lock (_gateways)
				return _gateways.FirstOrDefault(g => g.GatewayGuid == gatewayGuid);
		}

		public IGateway[] GetGateways()
		{
			lock (_gateways)
				return _gateways.ToArray();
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
		/// Raised after an application was downloaded; the stand-in downloads nothing on its own.
		/// </summary>
		public event EventHandler<OnlineEventArgs> AfterApplicationDownload2;

		public void RaiseAfterApplicationDownload(OnlineEventArgs e)
		{
			AfterApplicationDownload2?.Invoke(this, e);
		}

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
		/// A watch reads a variable of a built application from the simulated controller; other references reach no controller.
		/// </summary>
		public IOnlineVarRef CreateWatch(PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef)
		{
			PELTELOR.ElreVia.Core.LanguageModel.HostVarRef hostVarRef = varRef as PELTELOR.ElreVia.Core.LanguageModel.HostVarRef;
			if (hostVarRef == null)
				throw new DeviceNotConnectedException("No controller is connected.");
			return ((HostOnlineApplication)GetApplication(hostVarRef.ApplicationGuid)).CreateWatch(hostVarRef.Expression);
		}

		/// <summary>
		/// The drivers installed with the stand-in: TCP/IP.
		/// </summary>
		public IGatewayDriver[] GetGatewayDrivers()
		{
			return _drivers.ToArray();
		}

		public IGatewayDriver GetGatewayDriver(Guid driverGuid)
		{
			return _drivers.FirstOrDefault(d => d.DriverGuid == driverGuid);
		}

		public IGateway AddGateway(string stName, Guid driverGuid, IGatewayParams parameters)
		{
			return AddGateway(stName, Guid.NewGuid(), driverGuid, parameters);
		}

		public IGateway AddGateway(string stName, Guid gatewayGuid, Guid driverGuid, IGatewayParams parameters)
		{
			IGatewayDriver driver = GetGatewayDriver(driverGuid);
			if (driver == null)
				throw new ArgumentException("No gateway driver is installed with the guid " + driverGuid, "driverGuid");
			lock (_gateways)
			{
				if (_gateways.Any(g => g.GatewayGuid == gatewayGuid || g.Name == stName))
					throw new ArgumentException("A gateway with the name " + stName + " or the guid " + gatewayGuid + " exists", "stName");
				IGateway gateway = new HostGateway(stName, gatewayGuid, driver, parameters ?? driver.CreateParams());
				_gateways.Add(gateway);
				return gateway;
			}
		}

		public void RemoveGateway(Guid gatewayGuid)
		{
			lock (_gateways)
			{
				if (_gateways.RemoveAll(g => g.GatewayGuid == gatewayGuid) == 0)
					throw new ArgumentException("No gateway has the guid " + gatewayGuid, "gatewayGuid");
			}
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
			return new HostOnlineDevice { Address = deviceAddress?.ToString() };
		}

		/// <summary>
		/// The applications that are set logged in; the stand-in has no simulation.
		/// </summary>
		public IOnlineApplication[] GetLoggedInApplications(bool bIncludeSimulation)
		{
			lock (_applications)
				return _applications.Values.Where(application => application.IsLoggedIn).ToArray();
		}

		public event EventHandler<OnlineEventArgs> ApplicationStateChanged;

		public void RaiseApplicationStateChanged(OnlineEventArgs e)
		{
			ApplicationStateChanged?.Invoke(this, e);
		}
	}
}
