// Stands in for the host framework's library loader (the library repository is not rebuilt): the system instance of ILibraryLoader6; it notes the placeholder libraries that are asked for.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	[SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryLoader")]
	public class HostLibraryLoader : ILibraryLoader, ILibraryLoader6
	{
		/// <summary>
		/// The placeholder and version of each library that was asked for, in order.
		/// </summary>
		public List<KeyValuePair<string, string>> LoadedPlaceholders { get; } = new List<KeyValuePair<string, string>>();

		public event EventHandler AfterLazyLibraryLoad;

		public void LoadSystemPlaceholderLibrary(string stPlaceholder, string stVersion, int nProjectHandle, Guid parentObjectGuid, Guid libManObjectGuid)
		{
			LoadedPlaceholders.Add(new KeyValuePair<string, string>(stPlaceholder, stVersion));
		}

		public void RaiseAfterLazyLibraryLoad()
		{
			AfterLazyLibraryLoad?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Records the placeholder with its default library, as the system placeholders are, and hands the default library back as loaded.
		/// </summary>
		public string LoadPlaceholderLibrary(string stPlaceholder, string stDefaultLibrary, int nProjectHandle, Guid parentObjectGuid, Guid libManObjectGuid, bool bSystemLibrary)
		{
			LoadedPlaceholders.Add(new KeyValuePair<string, string>(stPlaceholder, stDefaultLibrary));
			return stDefaultLibrary;
		}

		/// <summary>
		/// The libraries that were asked for, in order.
		/// </summary>
		public List<string> LoadedLibraries { get; } = new List<string>();

		public event EventHandler<LoadLibrariesEventArgs> AfterLoadingAllLibraries;

		public void LoadLibrary(string stLibrary, int nProjectHandle, Guid objectGuid, bool bSystemLibrary)
		{
			LoadedLibraries.Add(stLibrary);
		}

		public void RaiseAfterLoadingAllLibraries(int nProjectHandle)
		{
			AfterLoadingAllLibraries?.Invoke(this, new LoadLibrariesEventArgs(nProjectHandle));
		}

		public void UnloadSystemPlaceholderLibrary(string stPlaceholder, int nProjectHandle, Guid parentObjectGuid, Guid libManObjectGuid)
		{
			LoadedPlaceholders.RemoveAll(placeholder => placeholder.Key == stPlaceholder);
		}
	}
}
