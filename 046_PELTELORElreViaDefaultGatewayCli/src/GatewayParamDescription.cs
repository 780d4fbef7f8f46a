using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// One parameter of a gateway driver, as the gateway client library defines it.
	/// </summary>
	internal class GatewayParamDescription : IGatewayParamDescription
	{
		internal GatewayParamDescription(PARAMDEF paramDef)
		{
			_paramDef = paramDef;
		}

		public uint Id
		{
			get { return _paramDef.dwParamId; }
		}

		public string Name
		{
			get { return _paramDef.pstName; }
		}

		public string Description
		{
			get { return _paramDef.pstDescription; }
		}

		public ParamType ParamType
		{
			get { return _paramDef.type; }
		}

		public object Default
		{
			get { return _paramDef.defaultValue; }
		}

		/// <summary>
		/// A value is valid when it converts to the parameter's type.
		/// </summary>
		public void Validate(object value)
		{
			try
			{
				Convert.ChangeType(value, Type.GetTypeCode(_paramDef.defaultValue?.GetType() ?? typeof(string)));
			}
			catch (Exception ex)
			{
				throw new ArgumentException(string.Format("{0}: {1}", Name, ex.Message), ex);
			}
		}

		private readonly PARAMDEF _paramDef;
	}
}
