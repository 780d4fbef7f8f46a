using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// A communication driver of the gateway client library, as the library lists it.
	/// </summary>
	internal class GatewayDriver : IGatewayDriver
	{
		internal GatewayDriver(ulong hDriver, GUID guid, string stName, PARAMDEFLIST paramDefs, int nMinPingInterval)
		{
			_hDriver = hDriver;
			_guid = guid;
			_stName = stName;
			_paramDefs = (paramDefs.paramDefs ?? new PARAMDEF[0]).Take((int)paramDefs.nNumParams).ToArray();
			_nMinPingInterval = nMinPingInterval;
		}

		public IDeviceAddress CreateDeviceAddress(string stAddress)
		{
			return new DeviceAddress(stAddress);
		}

		/// <summary>
		/// Parameters holding the default of each of the driver's parameters.
		/// </summary>
		public IGatewayParams CreateParams()
		{
			GatewayParams gwParams = new GatewayParams();
			foreach (PARAMDEF paramDef in _paramDefs)
			{
				gwParams[paramDef.dwParamId] = paramDef.defaultValue;
			}
			return gwParams;
		}

		public IGatewayParamDescription[] GetParameterDescriptions()
		{
			return _paramDefs.Select(d => new GatewayParamDescription(d)).ToArray();
		}

		public int MinPingInterval
		{
			get { return _nMinPingInterval; }
		}

		public string Name
		{
			get { return _stName; }
		}

		internal ulong Id
		{
			get { return _hDriver; }
		}

		public Guid DriverGuid
		{
			get { return _guid; }
		}

		/// <summary>
		/// The library names no connect timeout for its drivers: 0 leaves the default to EndConnect.
		/// </summary>
		internal int ConnectionTimeoutSeconds
		{
			get { return 0; }
		}

		/// <summary>
		/// One value for each parameter of the driver: the one set in the parameters, else the default.
		/// </summary>
		internal void BuildParamsList(IGatewayParams gwParams, ref PARAMLIST parameters)
		{
			parameters.paramsList = _paramDefs.Select(d => new PARAM { dwParamId = d.dwParamId, value = (gwParams != null ? gwParams[d.dwParamId] : null) ?? d.defaultValue }).ToArray();
			parameters.nNumParams = (uint)parameters.paramsList.Length;
		}

		private readonly ulong _hDriver;
		private readonly Guid _guid;
		private readonly string _stName;
		private readonly PARAMDEF[] _paramDefs;
		private readonly int _nMinPingInterval;
	}
}
