// Stands in for the host framework's RefactoringExecutionPerformerEventArgs.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
	public class RefactoringExecutionPerformerEventArgs
	{
	}
}
