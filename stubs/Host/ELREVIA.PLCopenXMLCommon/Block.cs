// Stands in for the host framework's Block: a call of an operator, function, function block or method, with its input, in-out and output
// variables, its type and its instance.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class Block : GraphicalObjectBase
	{
		private readonly IsNotTerminalHandler _isNotTerminal;

		public Block(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics) : base(element, reporter, bRequiresGeometrics)
		{
			TypeName = element.GetAttribute("typeName");
			InstanceName = element.HasAttribute("instanceName") ? element.GetAttribute("instanceName") : null;
			InputVariables = Variables(element, "inputVariables").Select(e => new BoxInputVariable(e, reporter)).ToList();
			InOutVariables = Variables(element, "inOutVariables").Select(e => new BoxInOutVariable(e, reporter)).ToList();
			OutputVariables = Variables(element, "outputVariables").Select(e => new BoxOutputVariable(e, reporter)).ToList();
		}

		public Block(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics, IsNotTerminalHandler isNotTerminal)
			: this(element, reporter, bRequiresGeometrics)
		{
			_isNotTerminal = isNotTerminal;
		}

		public Block(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId, ulong nExecutionOrder,
			IList<BoxInputVariable> inputVariables, IList<BoxInOutVariable> inOutVariables, IList<BoxOutputVariable> outputVariables, string stTypeName, string stInstanceName)
			: base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder)
		{
			InputVariables = inputVariables ?? new List<BoxInputVariable>();
			InOutVariables = inOutVariables ?? new List<BoxInOutVariable>();
			OutputVariables = outputVariables ?? new List<BoxOutputVariable>();
			TypeName = stTypeName;
			InstanceName = stInstanceName;
		}

		public IList<BoxInputVariable> InputVariables { get; }

		public IList<BoxInOutVariable> InOutVariables { get; }

		public IList<BoxOutputVariable> OutputVariables { get; }

		public string TypeName { get; }

		public string InstanceName { get; }

		private static IEnumerable<XmlElement> Variables(XmlElement element, string stList)
		{
			return element[stList] == null ? Enumerable.Empty<XmlElement>() : element[stList].ChildNodes.OfType<XmlElement>().Where(e => e.Name == "variable");
		}

		/// <summary>
		/// The connections of the inputs and in-out parameters, in their order.
		/// </summary>
		public override IEnumerable<Connection> GetInputConnections()
		{
			return InputVariables.Select(v => v.ConnectionPointIn).Concat(InOutVariables.Select(v => v.ConnectionPointIn))
				.Where(cpi => cpi != null).SelectMany(cpi => cpi.GetInputConnections() ?? Enumerable.Empty<Connection>()).ToList();
		}

		/// <summary>
		/// A block is not terminal either when another object reads it or when the language's handler says it is read.
		/// </summary>
		public override bool IsTerminal(IGraphicalLanguage language)
		{
			return base.IsTerminal(language) && (_isNotTerminal == null || !language.GetAllObjects().Any(gob => _isNotTerminal(gob, LocalId)));
		}

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("block");
			DumpAttributes(writer, false);
			writer.WriteAttributeString("typeName", TypeName ?? string.Empty);
			if (InstanceName != null)
				writer.WriteAttributeString("instanceName", InstanceName);
			DumpPosition(writer);
			writer.WriteStartElement("inputVariables");
			foreach (BoxInputVariable variable in InputVariables)
				variable.Dump(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("inOutVariables");
			foreach (BoxInOutVariable variable in InOutVariables)
				variable.Dump(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("outputVariables");
			foreach (BoxOutputVariable variable in OutputVariables)
				variable.Dump(writer);
			writer.WriteEndElement();
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}
	}
}
