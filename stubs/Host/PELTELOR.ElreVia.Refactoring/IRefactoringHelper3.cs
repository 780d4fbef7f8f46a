// Stands in for the host framework's IRefactoringHelper3.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
	public interface IRefactoringHelper3
	{
	}
}
