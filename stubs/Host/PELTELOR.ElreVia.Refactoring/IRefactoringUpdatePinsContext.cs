// Stands in for the host framework's IRefactoringUpdatePinsContext.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
	public interface IRefactoringUpdatePinsContext
	{
		ISignature OldSignature { get; }
	}
}
