namespace Dnp3.Server.Bindings
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using DeviceBinding;
    using DeviceBinding.Mappings.Verifiers;
    using Dnp3.Server.Bindings.Verifiers;

    /// <summary>
    /// This binding is for the ClientConnected Object in Elrevia IEC
    /// </summary>
    [TypeGuid("{AA8A8549-0D1E-4CE8-AB6F-0A5AEF951FBA}")]    
    [DeviceBind("1026 8001", "0")]
    [ConnectorBind("Nexto.DNP3_SERVER")]
    [OverlapIndexVerifier(typeof(ClientConnectedMappingBinding), "DnpIndex")]
    [FrozenVerifier]
    public sealed class ClientConnectedBinding : IDeviceBinding
    {        
        #region Properties
        /// <summary>
        /// Gets the MetaObject of this Device
        /// </summary>
        public IMetaObject MetaObject { get; private set; }
        #endregion

        #region IDeviceBinding Members
        /// <summary>
        /// Implementation of the IDeviceBinding.SetDeviceBinding method
        /// </summary>
        /// <param name="metaObject">MetaObject</param>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            // The binding only keeps the meta object; the overlap and frozen checks declared on
            // the class do the actual work through the framework.
            MetaObject = metaObject;
        }
        #endregion
    }
}
