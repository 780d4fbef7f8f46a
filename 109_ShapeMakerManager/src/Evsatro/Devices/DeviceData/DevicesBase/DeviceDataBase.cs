namespace Evsatro.Devices.DeviceData.DevicesBase
{
    using System;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// The data of a device of a configuration: what the diagram keeps of it.
    /// </summary>
    [Serializable]
    public class DeviceDataBase
    {
        /// <summary>
        /// The device object taken to be modified, or null.
        /// </summary>
        [NonSerialized]
        private IMetaObject modifiableCopy;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDataBase"/> class.
        /// </summary>
        public DeviceDataBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDataBase"/> class, in its configuration.
        /// </summary>
        /// <param name="uniqueId">Device unique id</param>
        /// <param name="configuration">Configuration class this device belongs to</param>
        public DeviceDataBase(Guid uniqueId, Configuration configuration)
        {
            this.UniqueId = uniqueId;
            this.Configuration = configuration;
            configuration?.Add(this);
        }

        /// <summary>
        /// Gets or sets the device unique id.
        /// </summary>
        public Guid UniqueId { get; set; }

        /// <summary>
        /// Gets or sets the configuration this device belongs to.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Configuration Configuration { get; set; }

        /// <summary>
        /// Gets or sets the device flags.
        /// </summary>
        public DeviceAttributes Attributes { get; set; }

        /// <summary>
        /// Gets the device object of the project that this data describes (same object guid as
        /// the unique id), or null when the configuration has no project or the project no such object.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public IMetaObject MetaObject
        {
            get
            {
                IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

                if (this.Configuration == null || !objectManager.ExistsObject(this.Configuration.ProjectHandle, this.UniqueId))
                {
                    return null;
                }

                return objectManager.GetObjectToRead(this.Configuration.ProjectHandle, this.UniqueId);
            }
        }

        /// <summary>
        /// Gets the device object of the project, or null; after GetModifyableCopy, the copy being modified.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public IDeviceObject DeviceObject
        {
            get { return (this.modifiableCopy ?? this.MetaObject)?.Object as IDeviceObject; }
        }

        /// <summary>
        /// Takes the device object of the project to be modified, until Save.
        /// </summary>
        public void GetModifyableCopy()
        {
            this.modifiableCopy = ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetObjectToModify(this.Configuration.ProjectHandle, this.UniqueId);
        }

        /// <summary>
        /// Saves the device object taken by GetModifyableCopy.
        /// </summary>
        public void Save()
        {
            if (this.modifiableCopy != null)
            {
                ComponentManager.Singleton.GetSystemInstance<IObjectManager>().SetObject(this.modifiableCopy, true, null);
                this.modifiableCopy = null;
            }
        }

        /// <summary>
        /// Gets the connector by which the device hangs on its parent, or null.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public IConnector ChildConnector
        {
            get { return this.DeviceObject?.Connectors?.OfType<IConnector>().FirstOrDefault(connector => connector.ConnectorRole == ConnectorRole.Child); }
        }

        /// <summary>
        /// Gets the name of the device in the project; empty without a device object.
        /// </summary>
        public string DeviceName
        {
            get { return this.MetaObject?.Name ?? string.Empty; }
        }
    }
}
