// Stands in for the host framework's IRefactoringUpdatePinsContext.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
	public interface IRefactoringUpdatePinsContext
	{
	}
}
