// Stands in for the host framework's IRefactoringHelper3.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
	public interface IRefactoringHelper3
	{
		bool SupportsStandardOperationForText(Type operation);
		ICrossRefCollection CreateCrossRefCollection(System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> nodes, CrossRefNodeMapper mapper);
		bool PerformStandardOperationForTextSnippets(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<long, string>> snippets, out System.Collections.Generic.IList<bool> changed);
	}
}
