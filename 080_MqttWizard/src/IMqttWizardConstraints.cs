using PELTELOR.ElreVia.Core.Device;

namespace MqttWizard
{
    /// <summary>
    /// Lets a plug-in hide the MQTT wizard for the controllers it names.
    /// </summary>
    public interface IMqttWizardConstraints
    {
        bool ShouldDisableMqttWizardFeature(IDeviceIdentification targetIdent);
    }
}
