// Stands in for the host framework's IStructureInitialization.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IStructureInitialization : IExpression
	{
		IAssignmentExpression[] CompoInits { get; }
	}
}
