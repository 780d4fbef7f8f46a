// Stands in for the host framework's online application: it reaches no controller, so it is logged in only when that is set on it.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostOnlineApplication : IOnlineApplication5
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

		public OperatingState OperatingState
		{
			get { return default(OperatingState); }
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
