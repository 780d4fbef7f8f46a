// Stands in for the host framework's IManagedLibrary.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface IManagedLibrary
	{
		string Title { get; }

		string Company { get; }
		string DisplayName { get; }
		string DefaultNamespace { get; }
		Version Version { get; }
		PELTELOR.ElreVia.ProjectInfoObject.IProjectInfoObject ProjectInfo { get; }
	}
}
