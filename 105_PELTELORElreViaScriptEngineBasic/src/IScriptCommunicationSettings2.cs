using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The communication settings of a device with the way it is tracked and what a scan found.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptCommunicationSettings2 : IScriptCommunicationSettings
	{
		DeviceTrackingMode TrackingMode { get; }

		string scanned_device_name { get; }

		string scanned_ip_address_and_port { get; }

		string scanned_target_id { get; }

		string scanned_target_name { get; }

		string scanned_target_type { get; }

		string scanned_target_vendor { get; }

		string scanned_target_version { get; }

		bool is_communication_encrypted { get; set; }
	}
}
