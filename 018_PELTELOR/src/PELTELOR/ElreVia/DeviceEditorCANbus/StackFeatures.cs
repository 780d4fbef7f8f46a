using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Stack supported features depends on available CANopenManager device and configurated ESI file.
	/// </summary>
	public class StackFeatures
	{
		/// <summary>
		/// Xml element name in ESI file for SDO Timeout [ms].
		/// </summary>
		const string s_SDOTimeoutIdentifier = "SDOTimeout";

		/// <summary>
		/// Xml element name in ESI file to scroll editor to line in step code which contains last error code on client side.
		/// </summary>
		const string s_SDOJumpToLineIdentifier = "SDOJumpToLine";

		/// <summary>
		/// Xml element name in ESI file to abort transmission on detected client error.
		/// </summary>
		const string s_SDOAbortIfErrorIdentifier = "SDOAbortIfError";

		/// <summary>
		/// Xml element name in ESI file to signalize stack feature master heartbeat node id.
		/// </summary>
		const string s_MasterHeartbeatNodeIDIdentifier = "MasterHeartbeatNodeID";

		/// <summary>
		/// Xml element name in ESI file for inhibit time [100µs].
		/// </summary>
		const string s_InhibitTimeIdentifier = "InhibitTime";

		/// <summary>
		/// Xml element name in ESI file for event time [ms].
		/// </summary>
		const string s_EventTimeIdentifier = "EventTime";

		/// <summary>
		/// TRUE (default): The stack supports SDO timeout [ms].
		/// </summary>
		public bool SupportsSDOTimeout { get; private set; } = true;

		/// <summary>
		/// TRUE (default): The stack supports jump to line in step code editor.
		/// </summary>
		public bool SupportsSDOJumpToLine { get; private set; } = true;

		/// <summary>
		/// TRUE (default): The stack supports abort on error.
		/// </summary>
		public bool SupportsSDOAbortIfError { get; private set; } = true;

		/// <summary>
		/// TRUE (default): The stack supports master heartbeat node id.
		/// </summary>
		public bool SupportsMasterHeartbeatNodeID { get; private set; } = true;

		/// <summary>
		/// Determines available stack features by installed stack target settings in CANopenManager device.
		/// </summary>
		public StackFeatures(IDeviceObject device)
		{
			// The owner is the CANopenManager device whose connector holds the supported-features
			// parameter; the given device may be that manager itself or a device below it.
			IDeviceObject owner;
			IConnector manager = null;

			if (!CANHelper.IsCANopenManager(device.MetaObject))
			{
				owner = CANHelper.GetCanOpenManagerDevice(device);
			}
			else
			{
				owner = device;
			}

			// If no manager device is found, every feature keeps its default: the SDO features and
			// master heartbeat node id stay true, event and inhibit time stay false.
			if (owner != null)
			{
				manager = CANHelper.GetCANManagerConnector(owner);
			}

			if (manager != null)
			{
				// A missing features parameter is not an error; the defaults above then stand
				// unchanged.
				IParameter featureParam = manager.HostParameterSet.GetParameter(CANConstants.CAN_SUPPORTED_FEATURES);
				if (featureParam != null)
                {
					ReadFeatures(featureParam);
                }
			}
		}

		/// <summary>
		/// TRUE: The stack supports inhibit time.
		/// </summary>
		public bool SupportsInhibitTime { get; private set; }

		/// <summary>
		/// TRUE: The stack supports event time.
		/// </summary>
		public bool SupportsEventTime { get; private set; }

		/// <summary>
		/// Each feature is passed its current value as the fallback, so an identifier absent from
		/// the parameter leaves the initializer default in place.
		/// </summary>
		private void ReadFeatures(IParameter featureParam)
		{
			SupportsSDOTimeout = ReadFeature(featureParam, s_SDOTimeoutIdentifier, SupportsSDOTimeout);
			SupportsSDOJumpToLine = ReadFeature(featureParam, s_SDOJumpToLineIdentifier, SupportsSDOJumpToLine);
			SupportsSDOAbortIfError = ReadFeature(featureParam, s_SDOAbortIfErrorIdentifier, SupportsSDOAbortIfError);
			SupportsMasterHeartbeatNodeID = ReadFeature(featureParam, s_MasterHeartbeatNodeIDIdentifier, SupportsMasterHeartbeatNodeID);
			SupportsEventTime = ReadFeature(featureParam, s_EventTimeIdentifier, SupportsEventTime);
			SupportsInhibitTime = ReadFeature(featureParam, s_InhibitTimeIdentifier, SupportsInhibitTime);
		}

		/// <summary>
		/// Returns the boolean stored under the given sub element name, or the given default when
		/// the parameter has no such sub element.
		/// </summary>
		private bool ReadFeature(IParameter param, string stIdentfier, bool bDefault)
		{
			bool Support = bDefault; // Default.

			IConverterFromIEC convF = APEnvironment.LanguageModelMgr.GetConverterFromIEC(); // Init.

			if (param.SubElements.Contains(stIdentfier))
			{
				// The sub element value is IEC text, so it is converted with the language model's
				// converter rather than parsed directly.
				Support = convF.GetBoolean(param.SubElements[stIdentfier].Value);
			}

			return Support;
		}
	}
}
