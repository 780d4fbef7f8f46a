// Stands in for the host framework's IManagedLibraryManager8.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface IManagedLibraryManager8 : IManagedLibraryManager3
	{
		event EventHandler Installed;
	}
}
