// Stands in for the host framework's ILibraryLoader6.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibraryLoader6
	{
	}
}
