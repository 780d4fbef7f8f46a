// Stands in for the host framework's library manager object of an application: the libraries referenced, as the library loader
// adds them.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
	[TypeGuid("{adb5cb65-8e1d-4a00-b70a-375ea27582f3}")]
	public class HostLibManObject : HostObject, ILibManObject3
	{
		[DefaultSerialization("Libraries")]
		private List<HostLibManItem> _libraries = new List<HostLibManItem>();

		public ILibManItem[] GetAllLibraries(bool bRecursive) => _libraries.ToArray();

		public int IndexOf(ILibManItem item) => _libraries.IndexOf(item as HostLibManItem);

		public void RemoveAt(int nIndex) => _libraries.RemoveAt(nIndex);

		public void Remove(long nId) => _libraries.RemoveAll(item => item.Id == nId);

		public ILibManItem CreateManagedLibManItem(IManagedLibrary managedLibrary)
		{
			return new HostLibManItem { Name = managedLibrary.DisplayName, Namespace = managedLibrary.DefaultNamespace };
		}

		/// <summary>
		/// Adds the reference with the next free id, or finds the one of the same name.
		/// </summary>
		public ILibManItem Add(string stName, string stPlaceholder, bool bSystemLibrary)
		{
			HostLibManItem item = _libraries.FirstOrDefault(library => library.Name == stName && library.PlaceholderName == stPlaceholder);
			if (item == null)
			{
				item = new HostLibManItem { Name = stName, PlaceholderName = stPlaceholder, Namespace = stPlaceholder ?? stName, SystemLibrary = bSystemLibrary, Id = _libraries.Select(library => library.Id).DefaultIfEmpty().Max() + 1 };
				_libraries.Add(item);
			}
			return item;
		}
	}
}
