/*
 * Converts device-description data into objects that scripts read, with list values turned into
 * Python tuples by the script engine. ScriptDeviceInfo and ScriptVendorInfo copy their values once
 * in the constructor, so later changes to the source are not seen. ScriptVendorDescription and
 * ScriptDeviceFamily keep the source and read or convert it on every property access. The
 * connector set of a device description is a ScriptConnectorSet in description mode, with no
 * device object behind it. Families are wrapped recursively: a vendor's families and a family's
 * sub-families each become new ScriptDeviceFamily objects on every call.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    /// <summary>
    /// The id and info wrappers are created once in the constructor, while the connector set reads
    /// the description's connectors whenever it is used.
    /// </summary>
    class ScriptDeviceDescription : IScriptDeviceDescription2
    {
        private IDeviceId _deviceId;
        private readonly IScriptDeviceInfo _deviceInfo;
        private IScriptDeviceConnectorSet _connectors;

        public ScriptDeviceDescription(IScriptExecutor executor, IDeviceDescription original)
        {
            // Module identifications get a ModuleId built from the narrower interface; any other
            // identification becomes a DeviceId.
            if (original.DeviceIdentification is IModuleIdentification)
                this._deviceId = new ModuleId((IModuleIdentification)original.DeviceIdentification);
            else
                this._deviceId = new DeviceId(original.DeviceIdentification);
            this._deviceInfo = new ScriptDeviceInfo(executor, original.DeviceInfo);

            // The set is in description mode, so get_device_object returns null and its
            // writeable-copy actions are not invoked.
            this._connectors = new ScriptConnectorSet(original);
        }


#region IScriptDeviceDescription Members

        public IDeviceId device_id    {
            get { return this._deviceId; }
        }

        public IScriptDeviceInfo device_info    {
            get { return this._deviceInfo; }
        }

        public IScriptDeviceConnectorSet connectors    {
            get     {
                return this._connectors;
            }
        }
#endregion
    }


    /// <summary>
    /// Snapshot of IDeviceInfo taken at construction; each getter returns the stored value.
    /// </summary>
    class ScriptDeviceInfo : IScriptDeviceInfo2
    {
        private readonly string _name;
        private readonly string _description;
        private readonly string _custom;
        private readonly string _vendor;
        private readonly string _orderNumber;
        private readonly System.Collections.Generic.IList<object> _families;
        private readonly System.Collections.Generic.IList<object> _categories;
        private readonly string _defautInstanceName;

        public ScriptDeviceInfo(IScriptExecutor executor, IDeviceInfo original)
        {
            this._name = original.Name;
            this._description = original.Description;
            this._vendor = original.Vendor;
            this._custom = original.Custom;
            this._orderNumber = original.OrderNumber;

            // Families and categories are converted to tuples once, so repeated reads return the
            // same tuple object.
            this._families = executor.Engine.CreatePythonTuple(original.Families.Cast<object>());
            this._categories = executor.Engine.CreatePythonTuple(original.Categories.Cast<object>());
            // default_instance_name is never null: it is empty when the source lacks IDeviceInfo2
            // or has no default name.
            if (original is IDeviceInfo2)
            {
                this._defautInstanceName = ((IDeviceInfo2)original).DefaultInstanceName;
                if (this._defautInstanceName == null)
                    this._defautInstanceName = string.Empty;
            }
            else
                this._defautInstanceName = string.Empty;
        }

#region IScriptDeviceInfo Members

        public System.Collections.Generic.IList<object> categories
        {
            get { return this._categories; }
        }

        public string custom
        {
            get { return this._custom; }
        }

        public string description
        {
            get { return this._description; }
        }

        public System.Collections.Generic.IList<object> families
        {
            get { return this._families; }
        }

        public string name
        {
            get { return this._name; }
        }

        public string vendor
        {
            get { return this._vendor; }
        }

        public string order_number
        {
            get { return this._orderNumber; }
        }

        public string default_instance_name
        {
            get { return this._defautInstanceName; }
        }
#endregion
    }

    /// <summary>
    /// Holds the live vendor description; families and vendor_info are rebuilt on every read, so
    /// each call returns new wrapper objects.
    /// </summary>
    class ScriptVendorDescription
        : IScriptVendorDescription
    {
        private readonly IScriptExecutor _executor;
        private readonly IVendorDescription _vendorDesc;

        public ScriptVendorDescription(IScriptExecutor executor, IVendorDescription original)
        {
            this._executor = executor;
            this._vendorDesc = original;
        }

#region IScriptVendorDescription Members

        public System.Collections.Generic.IList<object> families
        {
            get 
            {
                // Example: a vendor with three families yields a three-element tuple of new
                // ScriptDeviceFamily wrappers, in the source array's order.
                object[] a = Array.ConvertAll<IDeviceFamily, object>(this._vendorDesc.Families, new Converter<IDeviceFamily, object>(ConvertFamily));
                return this._executor.Engine.CreatePythonTuple(a); 
            }
        }

        public IScriptVendorInfo vendor_info
        {
            // Each read builds a new ScriptVendorInfo, which snapshots the vendor info at that
            // moment.
            get { return new ScriptVendorInfo(this._executor, this._vendorDesc.VendorInfo); }
        }

        public int vendor_id
        {
            get { return this._vendorDesc.VendorId; }
        }

        public string version
        {
            get { return this._vendorDesc.Version; }
        }
#endregion

        /// <summary>
        /// Returns null when the vendor has no family with that id, instead of wrapping null.
        /// </summary>
        public IScriptDeviceFamily get_family(int family_id)
        {
            IDeviceFamily res = this._vendorDesc.GetFamily(family_id);
            if (res == null)
                return null;
            return ConvertFamily(res);
        }

        private IScriptDeviceFamily ConvertFamily(IDeviceFamily family)
        {
            return new ScriptDeviceFamily(this._executor, family);
        }
    }

    /// <summary>
    /// Snapshot of IVendorInfo: the name is stored and the five contact lists are converted to
    /// Python tuples once, in the constructor.
    /// </summary>
    class ScriptVendorInfo
        : IScriptVendorInfo
    {
        private readonly string _name;
        private readonly System.Collections.Generic.IList<object> _addresses;
        private readonly System.Collections.Generic.IList<object> _phones;
        private readonly System.Collections.Generic.IList<object> _faxes;
        private readonly System.Collections.Generic.IList<object> _mailAddresses;
        private readonly System.Collections.Generic.IList<object> _webAddresses;

        public ScriptVendorInfo(IScriptExecutor executor, IVendorInfo original)
        {
            this._name = original.Name;

            this._addresses = executor.Engine.CreatePythonTuple(original.Addresses.Cast<object>());
            this._phones = executor.Engine.CreatePythonTuple(original.Phones.Cast<object>());
            this._faxes = executor.Engine.CreatePythonTuple(original.Faxes.Cast<object>());
            this._mailAddresses = executor.Engine.CreatePythonTuple(original.MailAddresses.Cast<object>());
            this._webAddresses = executor.Engine.CreatePythonTuple(original.WebAddresses.Cast<object>());
        }

#region IScriptVendorInfo Members

        public System.Collections.Generic.IList<object> addresses
        {
            get { return this._addresses; }
        }

        public System.Collections.Generic.IList<object> faxes
        {
            get { return this._faxes; }
        }

        public System.Collections.Generic.IList<object> mail_addresses
        {
            get { return this._mailAddresses; }
        }

        public string name
        {
            get { return this._name; }
        }

        public System.Collections.Generic.IList<object> phones
        {
            get { return this._phones; }
        }

        public System.Collections.Generic.IList<object> web_addresses
        {
            get { return this._webAddresses; }
        }
#endregion

    }

    /// <summary>
    /// Reads through to the wrapped family on every access; only sub_families builds new objects.
    /// </summary>
    class ScriptDeviceFamily
        : IScriptDeviceFamily
    {
        private readonly IScriptExecutor _executor;
        private readonly IDeviceFamily _family;

        public ScriptDeviceFamily(IScriptExecutor executor, IDeviceFamily original)
        {
            this._executor = executor;
            this._family = original;
        }

#region IScriptDeviceFamily Members

        public string description
        {
            get { return this._family.Description; }
        }

        public int family_id
        {
            get { return this._family.Family; }
        }

        public string name
        {
            get { return this._family.Name; }
        }

        public string parent_family
        {
            get { return this._family.ParentFamily; }
        }

        public System.Collections.Generic.IList<object> sub_families
        {
            get 
            {
                // Each call wraps the direct sub-families in new ScriptDeviceFamily objects, whose
                // own sub_families go one level further when read.
                object[] a = Array.ConvertAll<IDeviceFamily, object>(this._family.SubFamilies, new Converter<IDeviceFamily, object>(Convert));
                return this._executor.Engine.CreatePythonTuple(a); 
            }
        }
#endregion

        private IScriptDeviceFamily Convert(IDeviceFamily family)
        {
            return new ScriptDeviceFamily(this._executor, family);
        }
    }
}
