using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	[TypeGuid("{4bd7c207-e9d3-4f66-9361-898dceeec2b7}")]
	public class DefaultGatewayClient : IGatewayClient
	{
		#region ImportedDll-Functions
		[DllImport("kernel32.dll")]
		static extern IntPtr LoadLibrary(string fileName);
		#endregion
		#region Constructor
		public DefaultGatewayClient()
		{
		}
		#endregion
		#region Methods of IGatewayClient
		public IGatewayDriver[] GetGatewayDrivers()
		{
			if (!this._bInitialized)
			{
				this.Initialize();
			}
			if (this._gatewayDrivers == null)
			{
				this._gatewayDrivers = new ArrayList(2);
				GatewayClientDll.EnumCommDrivers(new GatewayClientDll.EnumCommDriversCallback(this.GatewayDriverCallback) );
			}
			GatewayDriver[] drivers = new GatewayDriver[this._gatewayDrivers.Count];
			this._gatewayDrivers.CopyTo(drivers);
			return drivers;
		}

		public IGatewayConnection CreateConnection(IGatewayDriver driver, IGatewayParams parameter)
		{
			if (!this._bInitialized)
			{
				this.Initialize();
			}
			return new DefaultGatewayConnection(driver, this, parameter);
		}
		#endregion

		#region Version
		internal bool CheckVersion(ushort wMinVersionMajor, ushort wMinVersionMinor)
		{
			if (this._wVersionMajor > wMinVersionMajor) {
				return true;
			} else if (this._wVersionMajor < wMinVersionMajor) {
				return false;
			}
			return this._wVersionMinor >= wMinVersionMinor;

		}
		#endregion
		#region Privates
		private void Initialize()
		{
			// load dll
			string fileName = Path.Combine(ComponentManager.Singleton.CommonFolder, "GWClient.dll");
			this.loadLib = LoadLibrary(fileName);
			if (this.loadLib == IntPtr.Zero)
			{
				#if DEBUG
					Console.WriteLine(Strings.ErrGwClientDllNotFound);
				#endif
				throw new DllNotFoundException(Strings.ErrGwClientDllNotFound);
			}
			// GWClient.dll has correct version?
			if (this.CheckVersionOfGwClientDll())
			{
				GatewayClientDll.MainClientInit();
			}
			if (APEnvironment.EnvironmentForExecutionContext != null)
			{
				APEnvironment.EnvironmentForExecutionContext.Exiting += new EventHandler(EnvironmentManagementOrNull_Exiting);
			}
			this._bInitialized = true;
		}

		private void EnvironmentManagementOrNull_Exiting(object sender, EventArgs e)
		{
			try
			{
				GatewayClientDll.MainClientExit();
			}
			catch (Exception)
			{
				// all exceptions are ignored, no reaction possible
			}
		}

		private void GatewayDriverCallback(ulong hDriver, [In] ref GUID pGuid, 
			[In, MarshalAs(UnmanagedType.LPWStr)] string pstName, 
			[In] ref PARAMDEFLIST pParams, byte bLast, int nMinPingInterval)
		{
			this._gatewayDrivers.Add(new GatewayDriver(hDriver, pGuid, pstName, pParams, nMinPingInterval));
		}
		private bool CheckVersionOfGwClientDll()
		{
			try
			{
				GatewayClientDll.GetInterfaceVersion(out this._wVersionMajor, out this._wVersionMinor);
				if (this._wVersionMajor != (ushort)1)
				{
					// Error: wrong major version
					throw new Exception("");
				}
				if (this._wVersionMinor < 4)
				{
					// Error: not the correct minor version
					throw new Exception("");
				}
				return true;
			}
			catch (Exception)
			{
				Debug.WriteLine(Strings.ErrGwClientDllInvalid);
				throw new InvalidOnlineConfigException(Strings.ErrGwClientDllInvalid);
			}

		}

		#endregion
		#region fields
		private IntPtr loadLib = IntPtr.Zero;
		private bool _bInitialized;
		private ArrayList _gatewayDrivers;
		private ushort _wVersionMajor;
		private ushort _wVersionMinor;
		#endregion
	}
}
