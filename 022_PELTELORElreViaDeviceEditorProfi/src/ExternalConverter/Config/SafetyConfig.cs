using System.Collections.Generic;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter.Config
{
    /// <summary>
    /// XML-serialized description of where the safety parameters of a fail-safe device lie: the
    /// connector, and the device and protocol parameters with their components.
    /// </summary>
    [XmlRoot("safety_config")]
    public class SafetyConfig
    {
        private int _connectorID;
        private List<SafetyConfigParameter> _deviceParameters = new List<SafetyConfigParameter>();
        private List<SafetyConfigParameter> _protocolParameters = new List<SafetyConfigParameter>();

        [XmlAttribute("connector_id")]
        public int ConnectorID
        {
            get { return _connectorID; }
            set { _connectorID = value; }
        }

        [XmlElement(ElementName = "device_parameter")]
        public List<SafetyConfigParameter> DeviceParameters
        {
            get { return _deviceParameters; }
            set { _deviceParameters = value; }
        }

        [XmlElement(ElementName = "protocol_parameter")]
        public List<SafetyConfigParameter> ProtocolParameters
        {
            get { return _protocolParameters; }
            set { _protocolParameters = value; }
        }

        public void AddDeviceParameter(SafetyConfigParameter parameter)
        {
            _deviceParameters.Add(parameter);
        }

        public void AddProtocolParameter(SafetyConfigParameter parameter)
        {
            _protocolParameters.Add(parameter);
        }
    }

    /// <summary>
    /// One parameter, by its id, and the components of it that hold safety data.
    /// </summary>
    public class SafetyConfigParameter
    {
        private long _paramID;
        private List<Component> _components = new List<Component>();

        [XmlAttribute("param_id")]
        public long ParamID
        {
            get { return _paramID; }
            set { _paramID = value; }
        }

        [XmlElement(ElementName = "component")]
        public List<Component> Components
        {
            get { return _components; }
            set { _components = value; }
        }
    }
}
