// Stands in for the host framework's language model builder: it makes the simple types of the host's compiled types, and (HostLanguageModelBuilder.Statements.cs) the statements and expressions of ST.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public partial class HostLanguageModelBuilder : ILanguageModelBuilder5
	{
		public ICompiledType CreateSimpleType(TypeClass typeClass)
		{
			return new HostCompiledType(typeClass);
		}

		/// <summary>
		/// An integer literal of the type, written as the converter to IEC writes it.
		/// </summary>
		public IExpression CreateLiteralExpression(ISourcePosition position, long lValue, TypeClass typeClass)
		{
			return new HostParser.LiteralExpression(new HostConverterToIEC().GetInteger(lValue, typeClass), lValue, null);
		}
	}
}
