using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A device parameter with its access rights, channel and diagnosis settings.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceParameter2 : IScriptDeviceParameter
	{
		AccessRight offline_access_rights { get; }

		AccessRight online_access_rights { get; }

		bool downloaded_with_ioconfig { get; }

		ChannelType channel_type { get; }

		DiagType diagnostic_type { get; }

		bool disable_mapping { get; }
	}
}
