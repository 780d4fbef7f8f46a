namespace Evsatro.Devices.DeviceData.DevicesBase
{
    using System;
    using System.Collections.Generic;
    using CodeBase.Objects;
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The data of a module: the rack and slot it is in.
    /// </summary>
    [Serializable]
    public class ModuleDataBase : DeviceDataBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleDataBase"/> class.
        /// </summary>
        public ModuleDataBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleDataBase"/> class.
        /// </summary>
        /// <param name="uniqueId">Device unique id</param>
        /// <param name="configuration">Configuration class this device belongs to</param>
        public ModuleDataBase(Guid uniqueId, Configuration configuration) :
            base(uniqueId, configuration)
        {
        }

        /// <summary>
        /// Gets or sets the rack the module is in, or null.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public RackDataBase Rack { get; set; }

        /// <summary>
        /// Gets or sets the slot of the rack the module is in.
        /// </summary>
        public int RackSlot { get; set; }

        /// <summary>
        /// Gets the number of the module's rack; 0 without a rack.
        /// </summary>
        public int RackNum
        {
            get { return this.Rack != null ? this.Rack.Number : 0; }
        }

        /// <summary>
        /// Gets the number of rack slots the module takes, as its device type says.
        /// </summary>
        public int RackSize
        {
            get { return (int)((DeviceBuilder.CreateDeviceFromData(this) as ModuleBase)?.Slots ?? 1); }
        }

        /// <summary>
        /// Writes the module's new EtherCAT address to its device and saves it.
        /// </summary>
        public void UpdateEthercatAddressAndSave()
        {
            this.WriteAndSave(this.GetNewValuesEthercatAddress());
        }

        /// <summary>
        /// Writes the module's new instance id to its device and saves it.
        /// </summary>
        public void UpdateInstanceIdAndSave()
        {
            this.WriteAndSave(this.GetNewValuesInstanceId());
        }

        /// <summary>
        /// Creates a dictionary with the new values for the Ethercat address; none unless the module type says so.
        /// </summary>
        /// <returns>New values for Ethercat address, by parameter id.</returns>
        protected virtual IDictionary<long, string> GetNewValuesEthercatAddress()
        {
            return new Dictionary<long, string>();
        }

        /// <summary>
        /// Creates a dictionary with the new values for the instance Id; none unless the module type says so.
        /// </summary>
        /// <returns>New values for instance Id, by parameter id.</returns>
        protected virtual IDictionary<long, string> GetNewValuesInstanceId()
        {
            return new Dictionary<long, string>();
        }

        /// <summary>
        /// Writes the values to the parameters of the module's child connector and saves the device.
        /// </summary>
        private void WriteAndSave(IDictionary<long, string> values)
        {
            if (values.Count == 0 || this.ChildConnector == null)
            {
                return;
            }

            var editor = new DeviceEditor(this.MetaObject);
            int connectorId = this.ChildConnector.ConnectorId;

            foreach (KeyValuePair<long, string> value in values)
            {
                editor[connectorId, value.Key] = value.Value;
            }

            editor.Save(true);
        }
    }
}
