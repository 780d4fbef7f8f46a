namespace Iec104.Client.ModulePages
{
    using System;

    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Base of the editor factories of the IEC 104 client modules: the factory matches the module
    /// of the client device with the given module id and creates the given editor for it.
    /// </summary>
    public abstract class AbstractDeviceEditorFactory : IDeviceEditorFactory
    {
        private const string DeviceId = "160E 1042";

        private readonly string _moduleId;
        private readonly Type _editorType;

        protected AbstractDeviceEditorFactory(string moduleId, Type editorType)
        {
            _moduleId = moduleId;
            _editorType = editorType;
        }

        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            return (IDeviceEditor)Activator.CreateInstance(_editorType);
        }

        public int GetMatch(IDeviceObject deviceObject)
        {
            var identification = deviceObject.DeviceIdentification;
            return identification.Id == DeviceId && identification is IModuleIdentification module && module.ModuleId == _moduleId ? 1000 : -1;
        }
    }
}
