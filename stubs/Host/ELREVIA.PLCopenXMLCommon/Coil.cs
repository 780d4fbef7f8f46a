// Stands in for the host framework's Coil: a ladder coil writing a variable, negated, set or reset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class Coil : GraphicalObjectBase
	{
		public Coil(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics) : base(element, reporter, bRequiresGeometrics)
		{
			Variable = element["variable"]?.InnerText;
			Negated = element.GetAttribute("negated") == "true";
			Storage = AbstractBoxVariable.ReadStorage(element);
		}

		public Coil(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId, ConnectionPointIn connectionPointIn, ConnectionPointOut connectionPointOut, string stVariable, StorageModifier storage, bool bNegated)
			: base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, 0)
		{
			ConnectionPointIn = connectionPointIn;
			ConnectionPointOut = connectionPointOut;
			Variable = stVariable;
			Storage = storage;
			Negated = bNegated;
		}

		public string Variable { get; }

		public ConnectionPointOut ConnectionPointOut { get; }

		public bool Negated { get; }

		public StorageModifier Storage { get; }

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("coil");
			DumpAttributes(writer, false);
			AbstractBoxVariable.WriteModifiers(writer, Negated, EdgeModifier.None, Storage);
			DumpPosition(writer);
			ConnectionPointIn?.Dump(writer);
			(ConnectionPointOut ?? ConnectionPointOut.Empty).Dump(writer);
			writer.WriteElementString("variable", Variable ?? string.Empty);
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}
	}
}
