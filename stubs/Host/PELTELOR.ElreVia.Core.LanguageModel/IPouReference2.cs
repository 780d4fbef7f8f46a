// Stands in for the host framework's IPouReference2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPouReference2 : IPouReference
	{
		IExpression InstanceExpression { get; }
	}
}
