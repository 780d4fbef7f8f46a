/*
 * Supplies the editor for safety CPU devices. GetMatch scores a device by asking DeviceHelper
 * whether it is a safety CPU, and Create returns a new SafetyCpuDeviceEditor.
 */
namespace SafetySupport.ModulePages
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Implements <see cref="IDeviceEditorFactory" />
    /// </summary>
    [TypeGuid("{65528257-0d7b-4fb7-a5fb-b810b4bb6fcd}")]
    public class SafetyCpuDeviceEditorFactory : IDeviceEditorFactory
    {
        #region IDeviceEditorFactory Members

        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            // The device and parameter filter are ignored, and each call returns a new editor.
            return new SafetyCpuDeviceEditor();
        }

        public int GetMatch(IDeviceObject deviceObject)
        {
            // For example, a safety CPU scores 1000 and any other device scores -1.
            return DeviceHelper.IsSafetyCpuDevice(deviceObject) ? 1000 : -1;
        }

        #endregion
    }
}
