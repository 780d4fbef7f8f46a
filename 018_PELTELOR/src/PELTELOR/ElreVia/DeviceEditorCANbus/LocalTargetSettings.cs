/*
 * Reads the boolean "update only device version" target setting for the PLC device that owns a
 * given object.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Local class for target settings settings
	/// </summary>
	[TypeGuid("{A3791556-8D52-468F-957E-CBB810C4436F}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		internal static IRegisteredTargetSetting UpdateOnlyDeviceVersion
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting("deviceconfiguration\\update-only-device-version"); }
		}

		/// <summary>
		/// Resolves the PLC device for the object, then its device info, then the target settings
		/// matching its device identification, and reads the setting from those; any step that
		/// finds nothing leaves the result false.
		/// </summary>
		internal static bool ReadUpdateOnlyDeviceVersionSetting(int projectHandle, Guid objectGuid)
		{
			bool onlyDeviceVersion = false;
			// Any exception during the lookup is swallowed, so callers get false instead of an
			// error.
			try
			{
				IMetaObjectStub deviceStub = APEnvironment.DeviceMgr.GetPlcDevice(projectHandle, objectGuid);
				if ( deviceStub != null )
				{
					IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(deviceStub.ProjectHandle, deviceStub.ObjectGuid);
					if ( deviceInfo != null && deviceInfo.IsDevice )
					{
						// When the device object isn't an IDeviceObject5, the id passed here is
						// null.
						ITargetSettings target = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById((deviceInfo.Object as IDeviceObject5)?.DeviceIdentificationNoSimulation);
						onlyDeviceVersion = UpdateOnlyDeviceVersion.GetBoolValue(target);
					}
				}
			}
			catch
			{
			}

			return onlyDeviceVersion;
		}
	}
}
