// Stands in for the host framework's POU object (the POU plug-in and its declaration parser are not in the repository): its
// declaration and implementation are text documents; it holds the implementation language's factory guid it was created with and gives
// its language model as a pou element holding its declaration and the ST of its implementation.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.POUObject
{
	[TypeGuid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}")]
	public class HostPOUObject : HostTextObject, IPOUObject, ILanguageModelProvider
	{
		public HostPOUObject() : base(true, true)
		{
		}

		[DefaultSerialization("ImplementationFactoryGuid")]
		public Guid ImplementationFactoryGuid { get; set; }

		/// <summary>
		/// The generator that hands ids to the POU's embedded objects, as it is set on the stand-in.
		/// </summary>
		public new IUniqueIdGenerator UniqueIdGenerator
		{
			get { return base.UniqueIdGenerator; }
			set { SetUniqueIdGenerator(value); }
		}

		/// <summary>
		/// The POU's language model: a pou element with the object's id and name, its declaration as the interface and the ST that its
		/// implementation gives (its implementation snippet) as the body.
		/// </summary>
		public string GetLanguageModel()
		{
			System.IO.StringWriter text = new System.IO.StringWriter();
			using (System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(text))
			{
				writer.WriteStartElement("language-model");
				writer.WriteStartElement("pou");
				writer.WriteAttributeString("id", System.Xml.XmlConvert.ToString(MetaObject?.ObjectGuid ?? Guid.Empty));
				writer.WriteAttributeString("object-id", System.Xml.XmlConvert.ToString(MetaObject?.ObjectGuid ?? Guid.Empty));
				writer.WriteAttributeString("name", MetaObject?.Name ?? string.Empty);
				writer.WriteElementString("interface", DeclarationText ?? string.Empty);
				writer.WriteElementString("body", (Implementation as PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelSnippetProvider)?.GetImplementationSnippet() ?? string.Empty);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			return text.ToString();
		}
	}
}
