// Stands in for the host framework's AbstractBoxVariable: a formal parameter of a block with its negation, edge and storage modifiers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public abstract class AbstractBoxVariable
	{
		protected AbstractBoxVariable(string stDocumentation, string stFormalParameter, bool bNegated, EdgeModifier edge, StorageModifier storage, bool bHidden)
		{
			Documentation = stDocumentation;
			FormalParameter = stFormalParameter;
			Negated = bNegated;
			Edge = edge;
			Storage = storage;
			Hidden = bHidden;
		}

		protected AbstractBoxVariable(XmlElement element)
		{
			FormalParameter = element.GetAttribute("formalParameter");
			Negated = element.GetAttribute("negated") == "true";
			Edge = ReadEdge(element);
			Storage = ReadStorage(element);
			Hidden = element.GetAttribute("hidden") == "true";
			Documentation = element["documentation"]?.InnerText;
		}

		public string Documentation { get; }

		public string FormalParameter { get; }

		public bool Negated { get; }

		public EdgeModifier Edge { get; }

		public StorageModifier Storage { get; }

		public bool Hidden { get; }

		public void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("variable");
			writer.WriteAttributeString("formalParameter", FormalParameter ?? string.Empty);
			WriteModifiers(writer, Negated, Edge, Storage);
			if (Hidden)
				writer.WriteAttributeString("hidden", "true");
			DumpConnectionPoints(writer);
			if (Documentation != null)
				writer.WriteElementString("documentation", Documentation);
			writer.WriteEndElement();
		}

		protected abstract void DumpConnectionPoints(XmlWriter writer);

		internal static EdgeModifier ReadEdge(XmlElement element)
		{
			switch (element.GetAttribute("edge"))
			{
				case "rising": return EdgeModifier.Rising;
				case "falling": return EdgeModifier.Falling;
				default: return EdgeModifier.None;
			}
		}

		internal static StorageModifier ReadStorage(XmlElement element)
		{
			switch (element.GetAttribute("storage"))
			{
				case "set": return StorageModifier.Set;
				case "reset": return StorageModifier.Reset;
				default: return StorageModifier.None;
			}
		}

		/// <summary>
		/// The negated, edge and storage attributes, written only where they differ from the default.
		/// </summary>
		internal static void WriteModifiers(XmlWriter writer, bool bNegated, EdgeModifier edge, StorageModifier storage)
		{
			if (bNegated)
				writer.WriteAttributeString("negated", "true");
			if (edge != EdgeModifier.None)
				writer.WriteAttributeString("edge", edge.ToString().ToLowerInvariant());
			if (storage != StorageModifier.None)
				writer.WriteAttributeString("storage", storage.ToString().ToLowerInvariant());
		}
	}
}
