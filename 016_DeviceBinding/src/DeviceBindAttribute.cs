/*
 * Class attribute tying a type to a device id, with an optional device type and module id. The id
 * is given directly or, with the provider-type constructor, read on first use by reflection from a
 * public static property or field of that type; a non-empty ModuleId makes IsModule true.
 */
using System;
using System.Reflection;

namespace DeviceBinding
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class DeviceBindAttribute : Attribute
    {
        private string _deviceId;

        private Type _classProvider;

        private string _memberName;

        public DeviceBindAttribute(int deviceType, string deviceId, string moduleId = "")
        {
            _deviceId = deviceId;
            DeviceType = deviceType;
            ModuleId = moduleId;
        }

        public DeviceBindAttribute(string deviceId, string moduleId = "")
        {
            _deviceId = deviceId;
            ModuleId = moduleId;
        }

        public DeviceBindAttribute(Type classProvider, string propertyName, string moduleId = "")
        {
            // A null id tells the DeviceId getter to resolve it from the provider member.
            _deviceId = null;
            _classProvider = classProvider;
            _memberName = propertyName;
            ModuleId = moduleId;
        }

        /// <summary>
        /// Null unless the constructor taking a device type was used.
        /// </summary>
        public int? DeviceType { get; private set; }

        public string DeviceId
        {
            get
            {
                if ((_deviceId == null) && (_classProvider != null))
                {
                    // A property of that name takes precedence over a field; only a non-null
                    // string result is kept, otherwise the lookup repeats on the next read.
                    var prop = _classProvider.GetProperty(_memberName, BindingFlags.Static | BindingFlags.Public);
                    var @field = _classProvider.GetField(_memberName, BindingFlags.Static | BindingFlags.Public);
                    var member = prop != null ? prop.GetValue(null, null) : @field.GetValue(null);
                    _deviceId = member as string;
                }

                return _deviceId;
            }
        }

        public string ModuleId { get; private set; }

        public bool IsModule
        {
            get { return !string.IsNullOrEmpty(ModuleId); }
        }
    }
}
