/*
 * Reads and writes the attribute map and the driver's diagnosis flag of device objects, sets their
 * disable flag, and creates new devices. Reads convert the stub directly and return a neutral
 * value when it is null or not a device. Writes run inside a callback passed to
 * editorHelper.TryModifyAndSaveDevice, which supplies the editor. Every create overload turns its
 * inputs into a string array through createDeviceArguments and hands that array to the device
 * object factory.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeObject;
using CommunityToolkit.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using CdsObjectsHelper.Devices.Services;
using CdsObjectsHelper.Editors;
using PELTELOR.ElreVia.Core.Device;

namespace CdsObjectsHelper.Devices
{
    [TypeGuid("{48401a05-14de-4252-b504-acfaaa435643}")]
    public class DeviceHelper : IDeviceHelper
    {
        private readonly IEditorHelper editorHelper;
        private readonly ICreateDeviceArguments createDeviceArguments;
        private readonly IObjectFactory deviceObjectFactory;

        /// <summary>
        /// The three dependencies are read from AP.Deps once here, so later changes there are not
        /// seen by this instance.
        /// </summary>
        public DeviceHelper()
        {
            editorHelper = AP.Deps.EditorHelper;
            createDeviceArguments = AP.Deps.CreateDeviceArguments;
            deviceObjectFactory = AP.Deps.DeviceObjectFactory;
        }


        /// <summary>
        /// Returns a new dictionary filled from the device's attributes, so editing it does not
        /// change the device. A null or non-device stub gives an empty dictionary, never null.
        /// </summary>
        public IDictionary<string, string> GetDeviceAttributes(IMetaObjectStub deviceStub)
        {
            var results = new Dictionary<string, string>();

            if (deviceStub == null || !deviceStub.IsType<IDeviceObject>())
            {
                return results;
            }

            var deviceObject = deviceStub.To<IDeviceObject>(false);

            var deviceAttributes = deviceObject.Attributes;
            foreach (string key in deviceAttributes)
            {
                // The indexer is used instead of Add, so a key seen twice keeps its last value
                // instead of throwing.
                results[key] = deviceAttributes[key];
            }

            return results;
        }

        /// <summary>
        /// False comes back for a null or non-device stub, for a device that is not IDeviceObject2,
        /// and for driver info that is not IDriverInfo8. So false alone does not mean diagnosis is
        /// off.
        /// </summary>
        public bool GetEnableDiagnosisForDevices(IMetaObjectStub deviceStub)
        {
            if (deviceStub == null || !deviceStub.IsType<IDeviceObject>())
            {
                return false;
            }

            if (deviceStub.To<IDeviceObject2>(false)?.DriverInfo is IDriverInfo8 driverInfo8)
            {
                return driverInfo8.EnableDiagnosis;
            }

            return false;
        }

        /// <summary>
        /// Keys in the given dictionary are added or overwritten on the device, and attributes not
        /// listed are left as they are. This merges the values rather than replacing the whole map.
        /// </summary>
        public void SetDeviceAttributes(IMetaObjectStub deviceStub, IDictionary<string, string> deviceAttributes)
        {
            editorHelper.TryModifyAndSaveDevice(deviceStub, editor =>
            {
                var deviceObject = editor.GetObject(true);
                foreach (var key in deviceAttributes.Keys)
                {
                    deviceObject.Attributes[key] = deviceAttributes[key];
                }
            });
        }

        public void SetEnableDiagnosisForDevices(IMetaObjectStub deviceStub, bool value)
        {
            editorHelper.TryModifyAndSaveDevice(deviceStub, editor =>
            {
                // Devices whose object or driver info lacks the newer interface are left
                // unchanged, and no error is raised.
                if (editor.GetObject(true) is IDeviceObject2 deviceObject2)
                {
                    if (deviceObject2.DriverInfo is IDriverInfo8 driverInfo8)
                    {
                        driverInfo8.EnableDiagnosis = value;
                    }
                }
            });
        }


        public void SetDisable(ObjectRef objectRef, bool disable)
        {
            // A reference that does not resolve ends here, before any editor is requested.
            if (!objectRef.Exists())
            {
                return;
            }

            editorHelper.TryModifyAndSaveDevice(objectRef, editor =>
            {
                SetDisable(editor, disable);
            });
        }

        public void SetDisable(IEditorDevice editor, bool disable)
        {
            Guard.IsNotNull(editor, nameof(editor));

            // The current value is read with GetObject(), and GetObject(true) is called only when
            // the flag differs. For example, with Disable already true and disable true,
            // GetObject(true) is never reached.
            var deviceObject = editor.GetObject();
            if (deviceObject.Disable != disable)
            {
                editor.GetObject(true).Disable = disable;
            }
        }

        public IDeviceObject CreateDevice(IDeviceIdentification deviceIdentification)
        {
            var arguments = createDeviceArguments.Execute(deviceIdentification);
            return CreateDevice(arguments);
        }

        public IDeviceObject CreateDevice(int deviceType, string deviceId, string deviceVersion)
        {
            var arguments = createDeviceArguments.Execute(deviceType, deviceId, deviceVersion);
            return CreateDevice(arguments);
        }

        public IDeviceObject CreateModule(int deviceType, string deviceId, string deviceVersion, string moduleId)
        {
            var arguments = createDeviceArguments.Execute(deviceType, deviceId, deviceVersion, moduleId);
            return CreateDevice(arguments);
        }

        /// <summary>
        /// The cast throws InvalidCastException if the factory returns an object that is not an
        /// IDeviceObject.
        /// </summary>
        internal IDeviceObject CreateDevice(string[] arguments)
        {
            return (IDeviceObject)deviceObjectFactory.Create(arguments);
        }
    }
}
