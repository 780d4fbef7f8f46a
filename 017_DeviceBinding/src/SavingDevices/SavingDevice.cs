/*
 * Holds, for one device being saved, the editor wrapper to write through, whether the device must
 * be saved, and one SavingDeviceBinding counter set per device binding type.
 */
using PELTELOR.ElreVia.Core.Objects;
using DeviceBinding.Services;
using System;
using System.Collections.Generic;

namespace DeviceBinding.SavingDevices
{
    internal class SavingDevice : ISavingDevice
    {
        public SavingDevice()
        {
            _savingDeviceBindings = new Dictionary<Type, SavingDeviceBinding>();
        }
        
        public IDeviceEditorWrapper DeviceEditor { get; set; }

        public bool MustSave { get; set; }

        public void AddSavingDeviceBinding(Type deviceBindingType, SavingDeviceBinding savingDeviceBinding)
        {
            // Dictionary.Add throws on a type that is already present, so callers test
            // HasDeviceBindingType first.
            _savingDeviceBindings.Add(deviceBindingType, savingDeviceBinding);
        }

        public SavingDeviceBinding GetSavingDeviceBinding(Type deviceBindingType)
        {
            // The indexer throws KeyNotFoundException for a type that was never added.
            return _savingDeviceBindings[deviceBindingType];
        }

        public bool HasDeviceBindingType(Type deviceBindingType)
        {
            return _savingDeviceBindings.ContainsKey(deviceBindingType);
        }

        public IEnumerable<Type> GetAllDeviceBindingTypes()
        {
            // Returns the dictionary's live key collection, so types added later appear in it.
            return _savingDeviceBindings.Keys;
        }

        private Dictionary<Type, SavingDeviceBinding> _savingDeviceBindings;
    }
}
