using System.Xml;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML {
	/// <summary>
	/// Holds FBD-specific attributes in a standalone XmlDocument whose single root is the
	/// 'fbdattributes' element; callers read it through Document.
	/// </summary>
	class FBDImplementationAttributes {
		private XmlDocument _docAttributes;
		private XmlElement _elementFbdAttributes;

		internal FBDImplementationAttributes() {
			_docAttributes = new XmlDocument();
			_elementFbdAttributes = _docAttributes.CreateElement("fbdattributes");
			// The root must be appended here, since an XmlDocument allows only one root and
			// AddFBDAttribute appends under it.
			_docAttributes.AppendChild(_elementFbdAttributes);
		}

		internal XmlDocument Document {
			get { return _docAttributes; }
		}

		///<summary>
		///Here the FBD-specific-attributes can get added onto the 'fbdattributes'-element.
		/// "4.9.6 FBD Specific Attributes"
		///</summary>
		///<param name="stAttributeName">"name": name of the attribute</param>
		///<param name="stAttributeValue">"value": value of the attribute</param>
		/// <example>
		///<![CDATA[
		///<fbdattributes>
		///  <attribute name="someCustomAttribute1" value="attributeValue1"/>
		///  <attribute name="someCustomAttribute2" value="attributeValue2"/>
		///</fbdattributes>]]></example>
		internal void AddFBDAttribute(string stAttributeName, string stAttributeValue) {
			XmlElement elementFbdAttribute = _docAttributes.CreateElement("attribute");

			// Duplicate names are not checked, so adding the same name twice yields two attribute
			// elements.
			elementFbdAttribute.SetAttribute("name", stAttributeName);
			elementFbdAttribute.SetAttribute("value", stAttributeValue);

			_elementFbdAttributes.AppendChild(elementFbdAttribute);
		}

	}
}
