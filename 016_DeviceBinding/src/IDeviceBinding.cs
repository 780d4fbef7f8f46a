namespace DeviceBinding {
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// DeviceBinding base interface
    /// </summary>
    public interface IDeviceBinding
    {
        /// <summary>
        /// Backing project object; null after SetDeviceBinding(null) has cleared the state.
        /// </summary>
        IMetaObject MetaObject { get; }

        /// <summary>
        /// Used by DeviceBinding Factory to create DeviceBinding
        /// The IMetaObject can comes NULL to force clear object state
        /// </summary>
        void SetDeviceBinding(IMetaObject metaObject);
    }
}
