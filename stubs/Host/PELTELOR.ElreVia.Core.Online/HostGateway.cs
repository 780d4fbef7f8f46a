// Stands in for the host framework's gateways: a gateway of a driver with its parameters; it connects only when it is on this machine, and then finds the simulated controllers of the primary project's devices.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostGateway : IGateway
	{
		private readonly List<ITargetDescription> _cachedDevices = new List<ITargetDescription>();

		public HostGateway(string stName, Guid gatewayGuid, IGatewayDriver driver, IGatewayParams parameters)
		{
			Name = stName;
			GatewayGuid = gatewayGuid;
			Driver = driver;
			DriverParameters = parameters;
		}

		public string Name { get; }

		public Guid GatewayGuid { get; }

		public bool IsConnected { get; private set; }

		public IGatewayDriver Driver { get; }

		public IGatewayParams DriverParameters { get; }

		public Guid DriverGuid => Driver.DriverGuid;

		public GatewayFlags Flags => GatewayFlags.None;

		public ITargetDescription[] GetCachedDevices() => _cachedDevices.ToArray();

		public void Connect()
		{
			string stHost = Convert.ToString(DriverParameters[HostTcpGatewayDriver.IP_ADDRESS]);
			if (stHost != "localhost" && stHost != "127.0.0.1" && stHost != Environment.MachineName)
				throw new DeviceNotConnectedException("The gateway " + stHost + " cannot be reached.");
			IsConnected = true;
		}

		public void Disconnect()
		{
			IsConnected = false;
		}

		public IAsyncResult BeginConnect(AsyncCallback callback, object asyncState)
		{
			Exception error = null;
			try
			{
				Connect();
			}
			catch (Exception ex)
			{
				error = ex;
			}
			return Done(callback, asyncState, error);
		}

		public void EndConnect(IAsyncResult asyncResult)
		{
			End(asyncResult);
		}

		/// <summary>
		/// Each device of the primary project is a simulated controller behind the gateway, addressed by its name.
		/// </summary>
		public IAsyncResult BeginEnumDevices(EnumDevicesCallback enumDevicesCallback, AsyncCallback callback, object asyncState)
		{
			if (!IsConnected)
				return Done(callback, asyncState, new DeviceNotConnectedException("The gateway is not connected."));
			_cachedDevices.Clear();
			IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject;
			Objects.IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<Objects.IObjectManager>();
			IAsyncResult result = Done(null, asyncState, null);
			foreach (Guid guid in project == null ? new Guid[0] : objectManager.GetAllObjects(project.Handle))
			{
				Objects.IMetaObjectStub stub = objectManager.GetMetaObjectStub(project.Handle, guid);
				if (!typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(stub.ObjectType))
					continue;
				ITargetDescription description = new HostTargetDescription(Driver.CreateDeviceAddress(stub.Name), null, 0, 0, 0, stub.Name, stub.Name, string.Empty);
				_cachedDevices.Add(description);
				enumDevicesCallback?.Invoke(description, result);
			}
			callback?.Invoke(result);
			return result;
		}

		public void EndEnumDevices(IAsyncResult asyncResult)
		{
			End(asyncResult);
		}

		private static IAsyncResult Done(AsyncCallback callback, object asyncState, Exception error)
		{
			Result result = new Result { AsyncState = asyncState, Error = error };
			callback?.Invoke(result);
			return result;
		}

		private static void End(IAsyncResult asyncResult)
		{
			if (((Result)asyncResult).Error != null)
				throw ((Result)asyncResult).Error;
		}

		private class Result : IAsyncResult
		{
			public Exception Error { get; set; }

			public object AsyncState { get; set; }

			public System.Threading.WaitHandle AsyncWaitHandle => new System.Threading.ManualResetEvent(true);

			public bool CompletedSynchronously => true;

			public bool IsCompleted => true;
		}
	}
}
