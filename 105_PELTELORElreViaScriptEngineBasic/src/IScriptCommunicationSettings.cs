/*
 * Read-only view of a device's communication settings, as returned by
 * IScriptDeviceObject6.get_device_communication_settings; the monitoring interval is given both in
 * milliseconds and as a TimeSpan.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The communication settings of a device.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptCommunicationSettings
	{
		Guid gateway_guid { get; }

		string device_address { get; }

		bool prompt_at_login { get; }

		bool secure_online_mode { get; }

		string device_name { get; }

		int monitoring_interval_msec { get; }

		TimeSpan monitoring_interval { get; }
	}
}
