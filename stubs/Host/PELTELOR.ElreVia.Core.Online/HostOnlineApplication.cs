// Stands in for the host framework's online application: it reaches no controller, so it is logged in only when that is set on it.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostOnlineApplication : IOnlineApplication13
	{
		public HostOnlineApplication(Guid applicationGuid)
		{
			ApplicationGuid = applicationGuid;
		}

		public Guid ApplicationGuid { get; }

		public bool IsLoggedIn { get; set; }

		/// <summary>
		/// The state that the controller reports; with none connected it is not known.
		/// </summary>
		public ApplicationState ApplicationState
		{
			get { return ApplicationState.Unknown; }
		}

		private OperatingState _operatingState;

		/// <summary>
		/// The state that the controller reports; setting it tells the change as the host does.
		/// </summary>
		public OperatingState OperatingState
		{
			get { return _operatingState; }
			set
			{
				if (_operatingState == value)
					return;
				_operatingState = value;
				OperatingStateChanged?.Invoke(this, new OnlineEventArgs(ApplicationGuid));
			}
		}

		public event OperatingStateChangedEventHandler OperatingStateChanged;

		public event AfterApplicationLoginEventHandler AfterApplicationLogin;

		public event AfterApplicationLogoutEventHandler AfterApplicationLogout;

		/// <summary>
		/// The stand-in logs in to no controller; the host's login and logout are told by these.
		/// </summary>
		public void RaiseAfterApplicationLogin()
		{
			IsLoggedIn = true;
			AfterApplicationLogin?.Invoke(this, new OnlineEventArgs(ApplicationGuid));
		}

		public void RaiseAfterApplicationLogout()
		{
			IsLoggedIn = false;
			AfterApplicationLogout?.Invoke(this, new OnlineEventArgs(ApplicationGuid));
		}

		public IOnlineDevice OnlineDevice
		{
			get { return null; }
		}

		/// <summary>
		/// No values are prepared or forced on an application that reaches no controller.
		/// </summary>
		public IOnlineVarRef[] PreparedVarRefs
		{
			get { return new IOnlineVarRef[0]; }
		}

		public IOnlineVarRef[] GetForcedVarRefs()
		{
			return new IOnlineVarRef[0];
		}

		public void Logout()
		{
			IsLoggedIn = false;
		}

		public void Start()
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		public void Stop()
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		public void SingleCycle()
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		public void Reset(ResetOption resetOption)
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		public bool ReleaseForceValues()
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		public void WriteVariables(IOnlineVarRef[] varRefs)
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		public void ForceVariables(IOnlineVarRef[] varRefs)
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}
	}
}
