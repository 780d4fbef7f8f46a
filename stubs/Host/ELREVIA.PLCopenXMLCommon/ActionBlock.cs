// Stands in for the host framework's ActionBlock.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class ActionBlock : GraphicalObjectBase
	{
		public ActionBlock(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics)
			: base(element, reporter, bRequiresGeometrics)
		{
			Actions = element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "action").Select(e => new Action(e, reporter, bRequiresGeometrics)).ToList();
		}

		public ActionBlock(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId,
			bool bNegated, ConnectionPointIn connectionPointIn, IList<Action> actions)
			: base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, 0)
		{
			ConnectionPointIn = connectionPointIn;
			Actions = actions ?? new List<Action>();
		}

		public IList<Action> Actions { get; }

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("actionBlock");
			DumpAttributes(writer, false);
			DumpPosition(writer);
			ConnectionPointIn?.Dump(writer);
			foreach (Action action in Actions)
				action.Dump(writer);
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}
	}
}
