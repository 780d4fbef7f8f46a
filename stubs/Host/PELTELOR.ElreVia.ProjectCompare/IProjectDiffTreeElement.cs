// Stands in for the host framework's IProjectDiffTreeElement.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public interface IProjectDiffTreeElement
	{
		IEnumerable<IProjectDiffTreeElement> ChildNodes { get; }

		DiffState DiffState { get; }

		Guid LeftObjectGuid { get; }

		Guid RightObjectGuid { get; }
	}
}
