// Stands in for the host framework's IRefactoringService.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
	public interface IRefactoringService
	{
		object Helper { get; }
	}
}
