/*
 * Declares the device operations that change project objects. They read and replace a device's
 * attribute map and its diagnosis switch, and set the disable flag either through an ObjectRef or
 * on a device editor that is already open. They also create a device object from an identification
 * or from a type, id and version; module creation takes an extra moduleId.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CdsObjectsHelper.Editors;
using CodeObject;

namespace CdsObjectsHelper.Devices
{
    /// <summary>
    /// Reads and changes device attributes, diagnosis and disable flags, and creates device objects.
    /// </summary>
    public interface IDeviceHelper
    {
        IDictionary<string, string> GetDeviceAttributes(IMetaObjectStub deviceStub);

        bool GetEnableDiagnosisForDevices(IMetaObjectStub deviceStub);

        void SetDeviceAttributes(IMetaObjectStub deviceStub, IDictionary<string, string> deviceAttributes);

        void SetEnableDiagnosisForDevices(IMetaObjectStub deviceStub, bool value);

        void SetDisable(ObjectRef objectRef, bool disable);

        void SetDisable(IEditorDevice editor, bool disable);

        IDeviceObject CreateDevice(IDeviceIdentification deviceIdentification);

        IDeviceObject CreateDevice(int deviceType, string deviceId, string deviceVersion);

        IDeviceObject CreateModule(int deviceType, string deviceId, string deviceVersion, string moduleId);
    }
}
