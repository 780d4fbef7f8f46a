/*
 * Keeps a registry of device binding types. Each type must carry DeviceExportableAttribute, and no
 * two registered types may share a table name. Add validates a type and appends it, and GetTypes
 * hands the types back in the order they were added.
 */
using PELTELOR.ElreVia.Core.Components;

using ImportExport.Attributes;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace ImportExport
{
    [TypeGuid("{2deb923d-5530-4b44-9eba-a61904499016}")]
    [SystemInterface("ImportExport.IStoreExportableDeviceBinding")]
    public class StoreExportableDeviceBinding : IStoreExportableDeviceBinding
    {
        private List<Type> _deviceBindingTypeList;

        public StoreExportableDeviceBinding()
        {
            _deviceBindingTypeList = new List<Type>();
        }

        public void Add(Type deviceBindingType)
        {
            // Adding a type that is already registered does nothing and skips the checks below, so
            // repeated registration is harmless.
            if (!_deviceBindingTypeList.Contains(deviceBindingType))
            {
                var attrs = deviceBindingType.GetCustomAttributes(typeof(DeviceExportableAttribute), true);
                if (attrs.Length == 0) throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The type {0} does not contain the DeviceExportable attribute.", deviceBindingType.FullName));
                var attribute = attrs[0] as DeviceExportableAttribute;

                // Every listed type passed the attribute check when it was added, so indexing [0]
                // finds its attribute. A new type declaring the same table name as an earlier one
                // is rejected, and the list is left unchanged.
                foreach (var t in _deviceBindingTypeList)
                {
                    var a = t.GetCustomAttributes(typeof(DeviceExportableAttribute), true)[0] as DeviceExportableAttribute;
                    if (a.TableName == attribute.TableName) throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The table name '{0}' is already being used by type {1}.", attribute.TableName, t.FullName));
                }
                _deviceBindingTypeList.Add(deviceBindingType);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "It's better to be a method that a property.")]
        public IEnumerable<Type> GetTypes()
        {
            // Yields lazily from the live list, so calling Add while a caller is still enumerating
            // makes the next step throw InvalidOperationException.
            foreach (var t in _deviceBindingTypeList)
            {
                yield return t;
            }
        }
    }
}
