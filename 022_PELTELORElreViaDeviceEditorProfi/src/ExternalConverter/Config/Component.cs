/*
 * XML-serializable description of a component: its path attribute plus any number of param_section
 * elements, each giving a bit_offset and a bit_length. XmlSerializer fills the properties from
 * those attributes and elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter.Config
{
    public class Component
    {
        private string _path;
        /// <summary>
        /// Starts as an empty list, so a component with no param_section elements reads back with
        /// an empty Sections rather than null.
        /// </summary>
        private List<Section> _sections = new List<Section>();

        [XmlAttribute("path")]
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        [XmlElement(ElementName = "param_section")]
        public List<Section> Sections
        {
            get { return _sections; }
            set { _sections = value; }
        }
    }

    public class Section
    {
        private uint offset;
        private uint length;

        [XmlAttribute("bit_offset")]
        public uint Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        [XmlAttribute("bit_length")]
        public uint Length
        {
            get { return length; }
            set { length = value; }
        }
    }
}
