/*
 * Binds one integer setting, an inactivity timeout, to device parameter 100 for an ETH connector
 * of device type 160E 0001. It also keeps the meta object that the binding framework hands over.
 */
using DeviceBinding;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;


namespace Hadron.Bindings
{
    [TypeGuid("{A9A25188-CB3F-49E9-8A5A-6934781A761D}")]
    [DeviceBind("160E 0001", "")]
    [ConnectorBind("Nexto.ETH")]
    public sealed class Iec61850ServerAdvancedSettingsBinding : IDeviceBinding
    {
        [ParameterBind(100)]
        public int TimeoutInactivity { get; set; }


        public IMetaObject MetaObject
        {
            get;
            private set;
        }

        /// <summary>
        /// Only stores the meta object; the timeout value is not touched here.
        /// </summary>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;
        }
    }
}
