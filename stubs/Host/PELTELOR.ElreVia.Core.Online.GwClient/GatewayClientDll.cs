// Stands in for the host framework's GatewayClientDll, the calls into the gateway client library, and for the gateway they reach:
// a plain gateway on this machine. It offers one TCP/IP driver whose parameter 0 is the gateway's address; a connect succeeds
// when that address names this machine, and a scan finds one node, this machine itself. Nothing is sent over a network; calls
// that start work return ERR_ASYNC and finish on a pool thread through the caller's callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
	public static class GatewayClientDll
	{
		public delegate void EnumCommDriversCallback(ulong hDriver, ref GUID pGuid, string pstName, ref PARAMDEFLIST pParams, byte bLast, int nMinPingInterval);

		public delegate void NodeInfoCallback(UIntPtr dwUser, NODEADDR addrDevice, NODEADDR addrParent, int nMaxChannels, uint dwTargetId, string stNodeName, string stTargetName);

		public delegate void NodeInfoCallback2(UIntPtr dwUser, NODEADDR addrDevice, NODEADDR addrParent, int nMaxChannels, uint dwTargetType, uint dwTargetId, uint dwTargetVersion, string pstNodeName, string pstDeviceName, string pstVendorName);

		public delegate void NodeInfoCallback3(UIntPtr dwUser, NODEADDR addrDevice, NODEADDR addrParent, ref GWCLIENTNODEINFO gwClientNodeInfo, string pstNodeName, string pstDeviceName, string pstVendorName, string pszSerialNumber, IntPtr pOemData, uint uiOemDataLength);

		private const ulong TCPIP_DRIVER = 1;
		private const uint PARAM_ADDRESS = 0;
		private static readonly Guid GUID_TCPIP_DRIVER = new Guid("{221ED8B5-EF13-4F12-B4AA-C16F66291F2D}");

		private static readonly object s_lock = new object();
		private static readonly Dictionary<ulong, IPAddress> s_gateways = new Dictionary<ulong, IPAddress>();
		private static readonly Dictionary<uint, KeyValuePair<ERROR, ulong>> s_results = new Dictionary<uint, KeyValuePair<ERROR, ulong>>();
		private static ulong s_nextGateway = 1;
		private static uint s_nextRequest = 1;

		public static int MainClientInit()
		{
			return (int)ERROR.ERR_OK;
		}

		public static int MainClientExit()
		{
			lock (s_lock)
				s_gateways.Clear();
			return (int)ERROR.ERR_OK;
		}

		public static int GetInterfaceVersion(out ushort wMajor, out ushort wMinor)
		{
			wMajor = 1;
			wMinor = 9;
			return (int)ERROR.ERR_OK;
		}

		public static int EnumCommDrivers(EnumCommDriversCallback callback)
		{
			GUID guid = new GUID { Value = GUID_TCPIP_DRIVER };
			PARAMDEFLIST parameters = new PARAMDEFLIST
			{
				nNumParams = 1,
				paramDefs = new[] { new PARAMDEF { dwParamId = PARAM_ADDRESS, pstName = "IP-Address", pstDescription = "Address of the gateway", type = ParamType.vt_bstr, defaultValue = "localhost" } }
			};
			callback(TCPIP_DRIVER, ref guid, "TCP/IP", ref parameters, 1, 0);
			return (int)ERROR.ERR_OK;
		}

		public static int BeginConnectToGateway(ulong hDriver, uint nNumParams, PARAM[] paramsList, out ulong hGateway, ref ASYNCRESULT pAsyncRes)
		{
			hGateway = 0;
			return BeginConnect(hDriver, nNumParams, paramsList, ref pAsyncRes);
		}

		public static int BeginConnectToGateway2(ulong hDriver, uint nNumParams, PARAM[] paramsList, uint uiInactivityTimeoutMs, ref ulong hGateway, ref ASYNCRESULT pAsyncRes)
		{
			return BeginConnect(hDriver, nNumParams, paramsList, ref pAsyncRes);
		}

		public static int EndConnectToGateway(ref ASYNCRESULT pAsyncRes, ref ulong hGateway)
		{
			KeyValuePair<ERROR, ulong> result = TakeResult(pAsyncRes);
			hGateway = result.Value;
			return (int)result.Key;
		}

		public static int DisconnectFromGateway(ulong hGateway)
		{
			lock (s_lock)
				return (int)(s_gateways.Remove(hGateway) ? ERROR.ERR_OK : ERROR.ERR_NO_OBJECT);
		}

		public static int BeginIncrementalResolveAllNodes(ulong hGateway, UIntPtr dwRequestId, NodeInfoCallback callback, ref ASYNCRESULT pAsyncRes)
		{
			return StartScan(hGateway, a => true, (a, p, i) => callback(UIntPtr.Zero, a, p, 0, i.TargetId, Environment.MachineName, DeviceName), ref pAsyncRes);
		}

		public static int BeginIncrementalResolveAllNodes2(ulong hGateway, UIntPtr dwRequestId, NodeInfoCallback2 callback, ref ASYNCRESULT pAsyncRes)
		{
			return StartScan(hGateway, a => true, Report(callback), ref pAsyncRes);
		}

		public static int BeginIncrementalResolveAllNodes3(ulong hGateway, uint uiTimeoutMs, UIntPtr dwUser, NodeInfoCallback3 callback, ref ASYNCRESULT pAsyncRes)
		{
			return StartScan(hGateway, a => true, Report(callback), ref pAsyncRes);
		}

		public static int BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, ulong hGateway, UIntPtr dwRequestId, NodeInfoCallback2 callback, ref ASYNCRESULT pAsyncRes)
		{
			return StartScan(hGateway, a => a.SequenceEqual(byAddress), Report(callback), ref pAsyncRes);
		}

		public static int BeginResolveAddress3(byte byAddrComponentLength, byte[] byAddress, ulong hGateway, uint uiTimeoutMs, UIntPtr dwUser, NodeInfoCallback3 callback, ref ASYNCRESULT pAsyncRes)
		{
			return StartScan(hGateway, a => a.SequenceEqual(byAddress), Report(callback), ref pAsyncRes);
		}

		/// <summary>
		/// The node's block driver address is its IP address.
		/// </summary>
		public static int BeginResolveBlockDriverAddress(byte byBlkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, ulong hGateway, UIntPtr dwRequestId, NodeInfoCallback2 callback, ref ASYNCRESULT pAsyncRes)
		{
			return StartScan(hGateway, a => a.SequenceEqual(byAddress), Report(callback), ref pAsyncRes);
		}

		public static int BeginResolveBlockDriverAddress3(byte byBlkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, ulong hGateway, uint uiTimeoutMs, UIntPtr dwUser, NodeInfoCallback3 callback, ref ASYNCRESULT pAsyncRes)
		{
			return StartScan(hGateway, a => a.SequenceEqual(byAddress), Report(callback), ref pAsyncRes);
		}

		public static int BeginIncrementalResolveName3(string stNodeName, ulong hGateway, uint uiTimeoutMs, int iFinishWithFirstNode, UIntPtr dwUser, NodeInfoCallback3 callback, ref ASYNCRESULT pAsyncRes)
		{
			return StartScan(hGateway, a => string.Equals(stNodeName, Environment.MachineName, StringComparison.OrdinalIgnoreCase), Report(callback), ref pAsyncRes);
		}

		public static int EndIncrementalResolveAllNodes(ref ASYNCRESULT pAsyncRes)
		{
			return (int)TakeResult(pAsyncRes).Key;
		}

		public static int EndResolveAddress(ref ASYNCRESULT pAsyncRes)
		{
			return (int)TakeResult(pAsyncRes).Key;
		}

		public static int EndResolveBlockDriverAddress(ref ASYNCRESULT pAsyncRes)
		{
			return (int)TakeResult(pAsyncRes).Key;
		}

		public static int EndIncrementalResolveName(ref ASYNCRESULT pAsyncRes)
		{
			return (int)TakeResult(pAsyncRes).Key;
		}

		/// <summary>
		/// A scan of this gateway is over as soon as it starts, so a timeout has nothing left to change.
		/// </summary>
		public static int AdjustIncrementalResolveAllNodesTimeout(uint uiRemainingTimeoutMs, ref ASYNCRESULT pAsyncRes)
		{
			return HasResult(pAsyncRes);
		}

		public static int AdjustResolveAddressTimeout(uint uiRemainingTimeoutMs, ref ASYNCRESULT pAsyncRes)
		{
			return HasResult(pAsyncRes);
		}

		public static int AdjustIncrementalResolveNameTimeout(uint uiRemainingTimeoutMs, ref ASYNCRESULT pAsyncRes)
		{
			return HasResult(pAsyncRes);
		}

		public static int AdjustResolveBlockDriverAddressTimeout(uint uiRemainingTimeoutMs, ref ASYNCRESULT pAsyncRes)
		{
			return HasResult(pAsyncRes);
		}

		private static string DeviceName
		{
			get { return Environment.OSVersion.VersionString; }
		}

		private static Action<NODEADDR, NODEADDR, GWCLIENTNODEINFO> Report(NodeInfoCallback2 callback)
		{
			return (a, p, i) => callback(UIntPtr.Zero, a, p, i.RtsMaxChannels, i.TargetType, i.TargetId, i.TargetVersion, Environment.MachineName, DeviceName, string.Empty);
		}

		private static Action<NODEADDR, NODEADDR, GWCLIENTNODEINFO> Report(NodeInfoCallback3 callback)
		{
			return (a, p, i) => callback(UIntPtr.Zero, a, p, ref i, Environment.MachineName, DeviceName, string.Empty, string.Empty, IntPtr.Zero, 0);
		}

		private static int BeginConnect(ulong hDriver, uint nNumParams, PARAM[] paramsList, ref ASYNCRESULT pAsyncRes)
		{
			if (hDriver != TCPIP_DRIVER || paramsList == null)
				return (int)ERROR.ERR_PARAMETER;
			PARAM address = paramsList.Take((int)nNumParams).FirstOrDefault(p => p.dwParamId == PARAM_ADDRESS);
			IPAddress local = AddressOnThisMachine(address.value as string);
			return Start(ref pAsyncRes, () =>
			{
				if (local == null)
					return new KeyValuePair<ERROR, ulong>(ERROR.ERR_NO_OBJECT, 0);
				lock (s_lock)
				{
					ulong hGateway = s_nextGateway++;
					s_gateways[hGateway] = local;
					return new KeyValuePair<ERROR, ulong>(ERROR.ERR_OK, hGateway);
				}
			});
		}

		/// <summary>
		/// The one node of a gateway on this machine is the machine itself, addressed by the IPv4 address the gateway was reached at.
		/// </summary>
		private static int StartScan(ulong hGateway, Func<byte[], bool> match, Action<NODEADDR, NODEADDR, GWCLIENTNODEINFO> report, ref ASYNCRESULT pAsyncRes)
		{
			IPAddress address;
			lock (s_lock)
			{
				if (!s_gateways.TryGetValue(hGateway, out address))
					return (int)ERROR.ERR_CONNECTION_CLOSED;
			}
			byte[] byAddress = address.GetAddressBytes();
			return Start(ref pAsyncRes, () =>
			{
				if (match(byAddress))
				{
					NODEADDR node = new NODEADDR { Components = new[] { (ushort)(byAddress[0] << 8 | byAddress[1]), (ushort)(byAddress[2] << 8 | byAddress[3]) } };
					GWCLIENTNODEINFO info = new GWCLIENTNODEINFO { IntelByteOrder = (byte)(BitConverter.IsLittleEndian ? 1 : 0) };
					report(node, new NODEADDR { Components = new ushort[0] }, info);
				}
				return new KeyValuePair<ERROR, ulong>(ERROR.ERR_OK, hGateway);
			});
		}

		private static int Start(ref ASYNCRESULT pAsyncRes, Func<KeyValuePair<ERROR, ulong>> work)
		{
			lock (s_lock)
				pAsyncRes.ulRequestId = s_nextRequest++;
			ASYNCRESULT asyncRes = pAsyncRes;
			ThreadPool.QueueUserWorkItem(state =>
			{
				KeyValuePair<ERROR, ulong> result = work();
				lock (s_lock)
					s_results[asyncRes.ulRequestId] = result;
				asyncRes.pfCallback?.Invoke(ref asyncRes);
			});
			return (int)ERROR.ERR_ASYNC;
		}

		private static KeyValuePair<ERROR, ulong> TakeResult(ASYNCRESULT asyncRes)
		{
			lock (s_lock)
			{
				KeyValuePair<ERROR, ulong> result;
				if (!s_results.TryGetValue(asyncRes.ulRequestId, out result))
					return new KeyValuePair<ERROR, ulong>(ERROR.ERR_NO_OBJECT, 0);
				s_results.Remove(asyncRes.ulRequestId);
				return result;
			}
		}

		private static int HasResult(ASYNCRESULT asyncRes)
		{
			lock (s_lock)
				return (int)(s_results.ContainsKey(asyncRes.ulRequestId) ? ERROR.ERR_OK : ERROR.ERR_NO_OBJECT);
		}

		/// <summary>
		/// The IPv4 address of this machine that the name or address stands for, or null when it stands for another machine.
		/// </summary>
		private static IPAddress AddressOnThisMachine(string stAddress)
		{
			if (string.IsNullOrEmpty(stAddress))
				return null;
			try
			{
				IPAddress[] local = NetworkInterface.GetAllNetworkInterfaces().SelectMany(n => n.GetIPProperties().UnicastAddresses).Select(u => u.Address).ToArray();
				foreach (IPAddress address in Dns.GetHostAddresses(stAddress))
				{
					if (IPAddress.IsLoopback(address))
						return IPAddress.Loopback;
					if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && local.Contains(address))
						return address;
				}
			}
			catch (Exception)
			{
			}
			return null;
		}
	}
}
