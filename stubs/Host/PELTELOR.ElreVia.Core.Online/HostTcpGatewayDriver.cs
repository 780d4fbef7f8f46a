// Stands in for the host framework's TCP/IP gateway driver: a gateway is reached by its IP address and port; the stand-in's gateways reach only this machine.
using System;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostTcpGatewayDriver : IGatewayDriver
	{
		public const long IP_ADDRESS = 0;

		public const long PORT = 1;

		private static readonly IGatewayParamDescription[] s_parameters =
		{
			new ParamDescription(IP_ADDRESS, "IP-Address", "The IP address or name of the gateway", ParamType.vt_lpstr, "localhost"),
			new ParamDescription(PORT, "Port", "The TCP port of the gateway", ParamType.vt_ui2, (ushort)1217),
		};

		public Guid DriverGuid => new Guid("{1a8061b1-cbef-4374-910e-34758a8b914c}");

		public string Name => "Gateway TCP/IP";

		public int MinPingInterval => 1000;

		public IDeviceAddress CreateDeviceAddress(string stAddress) => new DeviceAddress(stAddress);

		public IGatewayParamDescription[] GetParameterDescriptions() => s_parameters;

		/// <summary>
		/// The parameters with their defaults.
		/// </summary>
		public IGatewayParams CreateParams()
		{
			HostGatewayParams parameters = new HostGatewayParams();
			foreach (IGatewayParamDescription description in s_parameters)
				parameters[description.Id] = description.Default;
			return parameters;
		}

		private class ParamDescription : IGatewayParamDescription
		{
			public ParamDescription(long lId, string stName, string stDescription, ParamType paramType, object defaultValue)
			{
				Id = (uint)lId;
				Name = stName;
				Description = stDescription;
				ParamType = paramType;
				Default = defaultValue;
			}

			public uint Id { get; }

			public string Name { get; }

			public string Description { get; }

			public ParamType ParamType { get; }

			public object Default { get; }

			public void Validate(object value)
			{
				if (value == null || (ParamType == ParamType.vt_ui2 && !(value is ushort)) || (ParamType == ParamType.vt_lpstr && !(value is string)))
					throw new ArgumentException("The value of " + Name + " must be of type " + ParamType);
			}
		}
	}
}
