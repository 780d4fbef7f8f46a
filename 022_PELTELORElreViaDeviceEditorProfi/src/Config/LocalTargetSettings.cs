using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{
    /// <summary>
    /// The target settings that the Profibus editor reads; each is looked up again on every read.
    /// </summary>
    [TypeGuid("{6D2C8B1E-4F3A-4C7E-9B52-0A8E1F3D7C64}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>
        /// Set when a device update of a Profibus slave may change only its version.
        /// </summary>
        internal static IRegisteredTargetSetting UpdateOnlyDeviceVersion
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("deviceupdate\\update-only-device-version"); }
        }
    }
}
