using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config
{
	/// <summary>
	/// Where the safety data of a logical (safety) device lies: the connector, its I/O parameter
	/// ranges and the device and protocol parameters with their components. The GSDML import
	/// writes it, as XML, into the logical device's description; a PROFINET device that is
	/// mapped to such a device keeps it with the mapped device's guid.
	/// </summary>
	[XmlRoot("safety_config")]
	public class SafetyConfig
	{
		internal Guid deviceGuid;
		internal int connectorId;
		private List<SafetyConfigParameter> _deviceParameters = new List<SafetyConfigParameter>();
		private List<SafetyConfigParameter> _protocolParameters = new List<SafetyConfigParameter>();

		[XmlAttribute("connector_id")]
		public int ConnectorID
		{
			get { return connectorId; }
			set { connectorId = value; }
		}

		[XmlElement(ElementName = "mapping")]
		public MappingParameter MappingParameter { get; set; }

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
	/// The id ranges of the input and output parameters of a mapped submodule.
	/// </summary>
	public class MappingParameter
	{
		private ParameterRange _inputs = new ParameterRange();
		private ParameterRange _outputs = new ParameterRange();

		[XmlElement(ElementName = "inputs")]
		public ParameterRange Inputs
		{
			get { return _inputs; }
			set { _inputs = value; }
		}

		[XmlElement(ElementName = "outputs")]
		public ParameterRange Outputs
		{
			get { return _outputs; }
			set { _outputs = value; }
		}
	}

	public class ParameterRange
	{
		[XmlAttribute("start_id")]
		public long StartID { get; set; }

		[XmlAttribute("end_id")]
		public long EndID { get; set; }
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

	/// <summary>
	/// A component of a parameter by its path, with the bit ranges of it that hold safety data.
	/// </summary>
	public class Component
	{
		private List<Section> _sections = new List<Section>();

		[XmlAttribute("path")]
		public string Path { get; set; }

		[XmlElement(ElementName = "param_section")]
		public List<Section> Sections
		{
			get { return _sections; }
			set { _sections = value; }
		}
	}

	/// <summary>
	/// A bit range given by its starting bit and its width in bits.
	/// </summary>
	public class Section
	{
		[XmlAttribute("bit_offset")]
		public uint Offset { get; set; }

		[XmlAttribute("bit_length")]
		public uint Length { get; set; }
	}
}
