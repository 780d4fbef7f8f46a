// Stands in for the host framework's IType.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IType
	{
		TypeClass Class { get; }

		IType BaseType { get; }

		int Size(IScope scope);
	}
}
