// Stands in for the host framework's ITypeReference2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ITypeReference2 : ITypeReference
	{
		IExpression InstanceExpression { get; }
	}
}
