/*
 * Tells the MQTT wizard to disable its feature exactly when the given target device identification
 * is the NextoHX target device, and to keep it for any other device.
 */
namespace Hadron
{
    using PELTELOR.ElreVia.Core.Components;
    using MqttWizard;
    using static AP;

    /// <summary>
    /// Implements the MqttWizard constraints.
    /// </summary>
    [TypeGuid("{774F3CCF-FED5-48E5-9DE5-C1AE6619FFAA}")]
    public class MqttWizardConstraints : IMqttWizardConstraints
    {
        /// <inheritdoc />
        public bool ShouldDisableMqttWizardFeature(PELTELOR.ElreVia.Core.Device.IDeviceIdentification targetIdent)
        {
            return NextoHX.Looks.Target.IsDevice(targetIdent);
        }
    }
}
