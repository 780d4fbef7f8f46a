/*
 * Groups device bindings by the meta object they belong to, so all bindings of one device share
 * one SavingDevice and one editor. The first request for a device creates its SavingDevice and
 * decides the editor and MustSave from the save mode. Later requests only count how often each
 * binding type asked. Enumerating the repository yields every SavingDevice created so far.
 */
using DeviceBinding.Services;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Extensions;
using CodeBase.Objects;

namespace DeviceBinding.SavingDevices
{
    internal class SavingDeviceRepository : ISavingDeviceRepository, IEnumerable<SavingDevice>
    {
        public SavingDeviceRepository()
        {
            _savingDevices = new Dictionary<IMetaObject, SavingDevice>();
        }

        public SavingDevice GetSavingDevice(IDeviceBinding deviceBinding, SaveMode saveMode)
        {
            var deviceBindingType = deviceBinding.GetType();
            IMetaObject deviceObject = deviceBinding.MetaObject;

            SavingDevice savingDevice = null;
            // The save mode of a later request is ignored, so the editor and MustSave stay as the
            // first request set them. For example, bindings of types A, A and B for the same
            // device leave A at Count 2 and B at Count 1.
            if (_savingDevices.ContainsKey(deviceObject))
            {
                savingDevice = _savingDevices[deviceObject];

                if (!savingDevice.HasDeviceBindingType(deviceBindingType))
                {
                    savingDevice.AddSavingDeviceBinding(deviceBindingType, new SavingDeviceBinding());
                }

                savingDevice.GetSavingDeviceBinding(deviceBindingType).Count++;
            }
            else
            {
                savingDevice = CreateSavingDevice(deviceBinding, saveMode);
                _savingDevices.Add(deviceObject, savingDevice);
            }

            return savingDevice;
        }

        public ISavingDevice GetSavingDevice2(IDeviceBinding deviceBinding, SaveMode saveMode)
        {
            return GetSavingDevice(deviceBinding, saveMode);
        }

        public IEnumerator<SavingDevice> GetEnumerator()
        {
            return _savingDevices.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static SavingDevice CreateSavingDevice(IDeviceBinding deviceBinding, SaveMode saveMode)
        {
            // AlwaysSave saves without looking up an editor. SaveInvalid looks one up and saves.
            // OpenInvalid only looks one up. Any other mode does neither.
            bool mustSave = (saveMode == SaveMode.AlwaysSave || saveMode == SaveMode.SaveInvalid);
            bool hasToOpen = (saveMode == SaveMode.OpenInvalid || saveMode == SaveMode.SaveInvalid);

            var deviceBindingType = deviceBinding.GetType();
            IMetaObject deviceObject = deviceBinding.MetaObject;

            // The current editor is looked up only when hasToOpen is true; otherwise a new
            // DeviceEditor is used and MustSave becomes true. As a result, MustSave ends false
            // only for OpenInvalid when a current editor exists for the object.
            var editor = hasToOpen ? AP.Deps.Engine.EditorManager.GetCurrentEditor(deviceObject.ProjectHandle, deviceObject.ObjectGuid)
                : null;

            var metaEditor = (editor ?? new DeviceEditor(deviceObject));
            // Without an open editor the changes are held only by the new DeviceEditor, so they
            // are saved whatever the mode.
            mustSave = mustSave || editor == null;

            var savingDevice = new SavingDevice
            {
                DeviceEditor = AP.Deps.DeviceEditorWrapperFactory.Create(metaEditor),
                MustSave = mustSave
            };

            // The first binding starts at Count 1, which matches the increment a later request
            // performs for an existing device.
            var savingDeviceBinding = new SavingDeviceBinding();
            savingDeviceBinding.Count++;
            savingDevice.AddSavingDeviceBinding(deviceBindingType, savingDeviceBinding);

            return savingDevice;
        }

        private Dictionary<IMetaObject, SavingDevice> _savingDevices;
    }
}
