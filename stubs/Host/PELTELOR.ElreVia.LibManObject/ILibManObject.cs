// Stands in for the host framework's ILibManObject.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibManObject : PELTELOR.ElreVia.Core.Objects.IObject
	{
		ILibManItem[] GetAllLibraries(bool bRecursive);
		void Remove(long nId);

		ILibManItem CreateManagedLibManItem(IManagedLibrary managedLibrary);

		event EventHandler<LibManItemEventArgs> ItemAdded;

		event EventHandler<LibManItemEventArgs> ItemChanged;

		event EventHandler<LibManItemEventArgs> ItemContentChanged;

		event EventHandler<LibManItemEventArgs> ItemRemoved;
	}
}
