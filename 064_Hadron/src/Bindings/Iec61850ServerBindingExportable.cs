/*
 * Holds a writable Index and the meta object for an ETH connector of device type 160E 0001, and
 * binds no device parameters.
 */
using System;
using DeviceBinding;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;


namespace Hadron.Bindings
{
    [TypeGuid("{8E19F223-CA1A-4C9C-B40B-C7A4B2A65F9D}")]
    [DeviceBind("160E 0001", "")]
    [ConnectorBind("Nexto.ETH")]
    public sealed class Iec61850ServerBindingExportable : IDeviceBinding
    {
        /// <summary>
        /// Set by the caller; nothing in this class reads or checks it.
        /// </summary>
        public int Index
        {
            get;
            set;
        }

        public IMetaObject MetaObject
        {
            get;
            private set;
        }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;
        }
    }
}
