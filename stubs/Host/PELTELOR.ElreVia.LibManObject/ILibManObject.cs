// Stands in for the host framework's ILibManObject.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibManObject : PELTELOR.ElreVia.Core.Objects.IObject
	{
		ILibManItem[] GetAllLibraries(bool bRecursive);
		void Remove(long nId);

		ILibManItem CreateManagedLibManItem(IManagedLibrary managedLibrary);
	}
}
