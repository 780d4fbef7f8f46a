// Stands in for the host framework's library loader (the library repository is not rebuilt): the system instance of ILibraryLoader6; it notes the placeholder libraries that are asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
	[SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryLoader")]
	public class HostLibraryLoader : ILibraryLoader, ILibraryLoader3, ILibraryLoader6, ILibraryLoader8
	{
		/// <summary>
		/// A library's display name is "Title, Version (Company)".
		/// </summary>
		public bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany)
		{
			System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(stDisplayName ?? string.Empty, @"^\s*(.*?)\s*,\s*([^\s(]*)\s*(?:\((.*)\))?\s*$");
			stTitle = match.Success ? match.Groups[1].Value : stDisplayName;
			stVersion = match.Success ? match.Groups[2].Value : null;
			stCompany = match.Success && match.Groups[3].Success ? match.Groups[3].Value : null;
			return match.Success;
		}

		/// <summary>
		/// The names of the libraries in the library managers under the application.
		/// </summary>
		public IEnumerable<string> GetReferencedLibraries(int nProjectHandle, Guid applicationGuid, string stPlaceholderResolution, string stLibraryFilter, bool bRecursive)
		{
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			if (!objectMgr.ExistsObject(nProjectHandle, applicationGuid))
				yield break;
			foreach (Guid child in objectMgr.GetMetaObjectStub(nProjectHandle, applicationGuid).SubObjectGuids)
			{
				HostLibManObject libMan = objectMgr.GetObjectToRead(nProjectHandle, child).Object as HostLibManObject;
				if (libMan != null)
					foreach (ILibManItem item in libMan.GetAllLibraries(bRecursive))
						yield return item.Name;
			}
		}

		/// <summary>
		/// The placeholder and version of each library that was asked for, in order.
		/// </summary>
		public List<KeyValuePair<string, string>> LoadedPlaceholders { get; } = new List<KeyValuePair<string, string>>();

		public event EventHandler AfterLazyLibraryLoad;

		public void LoadSystemPlaceholderLibrary(string stPlaceholder, string stVersion, int nProjectHandle, Guid parentObjectGuid, Guid libManObjectGuid)
		{
			LoadedPlaceholders.Add(new KeyValuePair<string, string>(stPlaceholder, stVersion));
			AddTo(nProjectHandle, parentObjectGuid, libManObjectGuid, stPlaceholder, stPlaceholder, true);
		}

		/// <summary>
		/// Raised when the libraries of a loaded project are in; the language model manager raises its AfterLazyLibraryLoad with it.
		/// </summary>
		public void RaiseAfterLazyLibraryLoad()
		{
			AfterLazyLibraryLoad?.Invoke(this, EventArgs.Empty);
			(ComponentManager.Singleton.TryGetSystemInstance<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager>() as PELTELOR.ElreVia.Core.LanguageModel.HostLanguageModelManager)?.RaiseAfterLazyLibraryLoad();
		}

		/// <summary>
		/// Records the placeholder with its default library, as the system placeholders are, and hands the default library back as loaded.
		/// </summary>
		public string LoadPlaceholderLibrary(string stPlaceholder, string stDefaultLibrary, int nProjectHandle, Guid parentObjectGuid, Guid libManObjectGuid, bool bSystemLibrary)
		{
			LoadedPlaceholders.Add(new KeyValuePair<string, string>(stPlaceholder, stDefaultLibrary));
			AddTo(nProjectHandle, parentObjectGuid, libManObjectGuid, stDefaultLibrary, stPlaceholder, bSystemLibrary);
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
			AddTo(nProjectHandle, objectGuid, objectGuid, stLibrary, null, bSystemLibrary);
		}

		/// <summary>
		/// The library manager object (found by its guid, else the one under the parent object, or at the top of the project when there
		/// is no parent) gets the reference.
		/// </summary>
		private static void AddTo(int nProjectHandle, Guid parentObjectGuid, Guid libManObjectGuid, string stName, string stPlaceholder, bool bSystemLibrary)
		{
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			if (!objectMgr.ExistsObject(nProjectHandle, libManObjectGuid) || !(objectMgr.GetObjectToRead(nProjectHandle, libManObjectGuid).Object is HostLibManObject))
			{
				Guid[] candidates = parentObjectGuid == Guid.Empty
					? objectMgr.GetAllObjects(nProjectHandle).Where(guid => objectMgr.GetMetaObjectStub(nProjectHandle, guid).ParentObjectGuid == Guid.Empty).ToArray()
					: objectMgr.ExistsObject(nProjectHandle, parentObjectGuid) ? objectMgr.GetMetaObjectStub(nProjectHandle, parentObjectGuid).SubObjectGuids : new Guid[0];
				libManObjectGuid = candidates.FirstOrDefault(guid => typeof(HostLibManObject).IsAssignableFrom(objectMgr.GetMetaObjectStub(nProjectHandle, guid).ObjectType));
			}
			if (!objectMgr.ExistsObject(nProjectHandle, libManObjectGuid) || !(objectMgr.GetObjectToRead(nProjectHandle, libManObjectGuid).Object is HostLibManObject))
				return;
			IMetaObject meta = objectMgr.GetObjectToModify(nProjectHandle, libManObjectGuid);
			((HostLibManObject)meta.Object).Add(stName, stPlaceholder, bSystemLibrary);
			objectMgr.SetObject(meta, true, null);
		}

		public void RaiseAfterLoadingAllLibraries(int nProjectHandle)
		{
			AfterLoadingAllLibraries?.Invoke(this, new LoadLibrariesEventArgs(nProjectHandle));
		}

		/// <summary>
		/// The referenced libraries whose display name has the title, and the company when one is given.
		/// </summary>
		public IEnumerable<string> GetReferencedLibraries(int nProjectHandle, Guid applicationGuid, string stTitle, string stCompany, bool bRecursive, bool bIncludePlaceholders)
		{
			foreach (string stLibrary in GetReferencedLibraries(nProjectHandle, applicationGuid, null, null, bRecursive))
			{
				string stLibraryTitle, stVersion, stLibraryCompany;
				ParseDisplayName(stLibrary, out stLibraryTitle, out stVersion, out stLibraryCompany);
				if (string.Equals(stLibraryTitle, stTitle, StringComparison.OrdinalIgnoreCase) && (stCompany == null || string.Equals(stLibraryCompany, stCompany, StringComparison.OrdinalIgnoreCase)))
					yield return stLibrary;
			}
		}

		/// <summary>
		/// The temporary libraries loaded, by their id.
		/// </summary>
		public List<string> TemporaryLibraries { get; } = new List<string>();

		/// <summary>
		/// The stand-in reads no library file: the temporary library is known by its file path and has no file reference, and no
		/// precompile context is made for it.
		/// </summary>
		public string LoadTemporaryLibrary(IManagedLibrary managedLibrary, string stFilePath, out IFileReference fileReference)
		{
			fileReference = null;
			TemporaryLibraries.Add(stFilePath);
			return stFilePath;
		}

		public void UnloadTemporaryLibrary(string stId)
		{
			TemporaryLibraries.Remove(stId);
		}

		public void UnloadSystemPlaceholderLibrary(string stPlaceholder, int nProjectHandle, Guid parentObjectGuid, Guid libManObjectGuid)
		{
			LoadedPlaceholders.RemoveAll(placeholder => placeholder.Key == stPlaceholder);
		}
	}
}
