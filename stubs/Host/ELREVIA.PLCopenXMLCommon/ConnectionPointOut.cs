// Stands in for the host framework's ConnectionPointOut.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class ConnectionPointOut
	{
		public static readonly ConnectionPointOut Empty = new ConnectionPointOut(null, null, null, null, null, false);

		public ConnectionPointOut(Position relPosition, string stExpression, AddData addData)
			: this(relPosition, stExpression, addData, null, null, false)
		{
		}

		public ConnectionPointOut(Position relPosition, string stExpression, AddData addData, string stGlobalId, string stFormalParameter)
			: this(relPosition, stExpression, addData, stGlobalId, stFormalParameter, false)
		{
		}

		public ConnectionPointOut(Position relPosition, string stExpression, AddData addData, string stGlobalId, string stFormalParameter, bool bNegated)
		{
			Expression = stExpression;
			FormalParameter = stFormalParameter;
		}

		public ConnectionPointOut(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics, bool bNegated)
		{
			FormalParameter = element != null && element.HasAttribute("formalParameter") ? element.GetAttribute("formalParameter") : null;
			Expression = element?["expression"]?.InnerText;
		}

		public string Expression { get; }

		public string FormalParameter { get; }

		protected virtual string ElementName
		{
			get { return "connectionPointOut"; }
		}

		public void Dump(XmlWriter writer)
		{
			writer.WriteStartElement(ElementName);
			if (FormalParameter != null)
				writer.WriteAttributeString("formalParameter", FormalParameter);
			if (Expression != null)
				writer.WriteElementString("expression", Expression);
			writer.WriteEndElement();
		}
	}
}
