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

		public event System.EventHandler<LibManItemEventArgs> ItemAdded;

		/// <summary>
		/// The stand-in changes no library reference in place, so this is never raised.
		/// </summary>
		public event System.EventHandler<LibManItemEventArgs> ItemChanged;

		/// <summary>
		/// The stand-in loads no library contents, so this is never raised.
		/// </summary>
		public event System.EventHandler<LibManItemEventArgs> ItemContentChanged;

		public event System.EventHandler<LibManItemEventArgs> ItemRemoved;

		public int IndexOf(ILibManItem item) => _libraries.IndexOf(item as HostLibManItem);

		public void RemoveAt(int nIndex)
		{
			_libraries.RemoveAt(nIndex);
			ItemRemoved?.Invoke(this, new LibManItemEventArgs());
		}

		public void Remove(long nId)
		{
			if (_libraries.RemoveAll(item => item.Id == nId) > 0)
				ItemRemoved?.Invoke(this, new LibManItemEventArgs());
		}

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
				ItemAdded?.Invoke(this, new LibManItemEventArgs());
			}
			return item;
		}
	}
}
