// Stands in for the host framework's installed library: a library project file in a repository, named by its project information
// (title, version and company).
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.LibManObject
{
	public class HostManagedLibrary : IManagedLibrary
	{
		private HostManagedLibrary(string stFilePath, IProjectInfoObject projectInfo, HostStoredObject[] objects)
		{
			FilePath = stFilePath;
			ProjectInfo = projectInfo;
			Objects = objects;
		}

		/// <summary>
		/// The library of the project file, or null when the file holds no title, version and company.
		/// </summary>
		public static HostManagedLibrary Read(string stFilePath)
		{
			HostXmlArchiveReader reader = new HostXmlArchiveReader { ThrowIfTypeIsMissing = false };
			reader.Initialize(stFilePath);
			HostStoredObject[] objects = (reader.Load() as HostProjectContents)?.Objects.ToArray() ?? new HostStoredObject[0];
			IProjectInfoObject info = objects.Select(o => o.Object).OfType<IProjectInfoObject>().FirstOrDefault();
			HostManagedLibrary library = info == null ? null : new HostManagedLibrary(stFilePath, info, objects);
			return library == null || string.IsNullOrEmpty(library.Title) || library.Version == null || string.IsNullOrEmpty(library.Company) ? null : library;
		}

		public string FilePath { get; }

		/// <summary>
		/// The objects of the library project, as the file holds them.
		/// </summary>
		public HostStoredObject[] Objects { get; }

		public IProjectInfoObject ProjectInfo { get; }

		public string Title => ProjectInfo.GetValue("Title") as string;

		public string Company => ProjectInfo.GetValue("Company") as string;

		public Version Version
		{
			get
			{
				object value = ProjectInfo.GetValue("Version");
				Version version;
				return value is IVersion ? ((IVersion)value).ToVersion() : value as Version ?? (Version.TryParse(value as string, out version) ? version : null);
			}
		}

		public string DisplayName => string.Format("{0}, {1} ({2})", Title, Version, Company);

		public string DefaultNamespace => ProjectInfo.GetValue("DefaultNamespace") as string ?? Title;
	}
}
