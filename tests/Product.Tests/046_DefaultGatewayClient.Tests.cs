/*
 * Tests the gateway client's connections against the local machine and against a remote address
 * that does not answer. InitializedClient builds the client through the component manager and, by
 * reflection, runs its private version check and sets its private initialized flag; Connection
 * uses it to take the first driver, put the address into that driver's parameters and open a
 * connection. Each test runs connect, scan, name resolution and disconnect as matching Begin and
 * End pairs and checks the connection state between them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using Xunit;

namespace Product.Tests
{
	public class DefaultGatewayClientTests
	{
		/// <summary>
		/// The client as Initialize leaves it, without its kernel32 LoadLibrary call, which Mono can't serve.
		/// </summary>
		static IGatewayClient InitializedClient()
		{
			IGatewayClient client = ComponentManager.Singleton.CreateInstance<IGatewayClient>(new Guid("{4bd7c207-e9d3-4f66-9361-898dceeec2b7}"));
			// The private version check is invoked by name with no arguments; a rename of that
			// method makes GetMethod return null and this line throw.
			client.GetType().GetMethod("CheckVersionOfGwClientDll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(client, null);
			// Setting the private flag directly lets the client's later calls act as if Initialize
			// had run.
			client.GetType().GetField("_bInitialized", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(client, true);
			return client;
		}

		static IGatewayConnection4 Connection(string stAddress)
		{
			IGatewayDriver driver = InitializedClient().GetGatewayDrivers()[0];
			IGatewayParams gwParams = driver.CreateParams();
			// The first of the driver's parameters takes the address the test gives.
			gwParams[0] = stAddress;
			return (IGatewayConnection4)InitializedClient().CreateConnection(driver, gwParams);
		}

		[Fact]
		public void Connection_ConnectsScansFindsByNameAndDisconnects()
		{
			IGatewayConnection4 connection = Connection("localhost");
			// Begin with no callback or state, then End at once: the call blocks until the connect
			// is done and rethrows any failure.
			connection.EndConnect(connection.BeginConnect(null, null));
			Assert.True(connection.IsConnected);

			var found = new List<ITargetDescription>();
			// A scan is ended once it is complete: End detaches it from the connection.
			IAsyncResult scan = connection.BeginEnumDevices((d, r) => found.Add(d), null, 1000, null);
			// The wait lets the scan report all its devices before it is ended.
			scan.AsyncWaitHandle.WaitOne();
			connection.EndEnumDevices(scan);
			// On the local machine exactly one device must answer, and it must be an
			// ITargetDescription4.
			ITargetDescription4 node = Assert.IsAssignableFrom<ITargetDescription4>(Assert.Single(found));
			Assert.Equal(Environment.MachineName, node.Name);
			Assert.Equal("7F00.0001", node.Address.ToString());

			found.Clear();
			IAsyncResult resolve = connection.BeginResolveName("no such node", 1000, true, (d, r) => found.Add(d), null, null);
			resolve.AsyncWaitHandle.WaitOne();
			connection.EndResolveName(resolve);
			// No callback fires for a name no device has.
			Assert.Empty(found);

			connection.EndDisconnect(connection.BeginDisconnect(null, null));
			Assert.False(connection.IsConnected);
			// Once disconnected, a new scan throws from Begin itself, before any End.
			Assert.Throws<GWNotConnectedException>(() => connection.BeginEnumDevices((d, r) => found.Add(d), null, 1000, null));
		}

		[Fact]
		public void EndEnumDevices_FromAnotherThreadBeforeTheScanIsOver_WaitsForTheScanAndItsDevice()
		{
			IGatewayConnection4 connection = Connection("localhost");
			connection.EndConnect(connection.BeginConnect(null, null));
			var found = new List<ITargetDescription>();
			// Ended right after it began, three times over, so that at least one End comes before the scan is over.
			var scans = new Thread(() =>
			{
				for (int i = 0; i < 3; i++)
					connection.EndEnumDevices(connection.BeginEnumDevices((d, r) => found.Add(d), null, 1000, null));
			}) { IsBackground = true };
			scans.Start();
			// The ten-second limit makes an End that never returns fail the test rather than hang
			// it.
			Assert.True(scans.Join(10000));
			// Each of the three scans reports the one local device, so three entries are expected.
			Assert.Equal(3, found.Count);
		}

		[Fact]
		public void Connect_ToAnotherMachineFailsAndLeavesTheConnectFree()
		{
			IGatewayConnection4 connection = Connection("192.0.2.1");
			// The failure shows up from EndConnect, and the connection stays disconnected.
			Assert.Throws<GWException>(() => connection.EndConnect(connection.BeginConnect(null, null)));
			Assert.False(connection.IsConnected);
			// The failed connect is ended, so a second one may begin.
			Assert.Throws<GWException>(() => connection.EndConnect(connection.BeginConnect(null, null)));
		}
	}
}
