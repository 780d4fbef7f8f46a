// Stands in for the host framework's project archive service: a project archive is a zip file holding the project file, the ids of the archived items, the additional files and the comment.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectArchive
{
	[TypeGuid("{F23B52AD-F5EC-4785-BC13-F1FB7F998DB5}")]
	public class HostProjectArchiveService : IProjectArchiveService
	{
		private const string PROJECT = "project/";
		private const string ITEMS = "items/";
		private const string FILES = "files/";
		private const string COMMENT = "comment";

		/// <summary>
		/// The stand-in's categories hand over no contents, so an item is archived by its id alone.
		/// </summary>
		public void CreateArchiveFile(int nProjectHandle, bool bIncludeProject, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles, string stComment, Stream output)
		{
			using (ZipArchive archive = new ZipArchive(output, ZipArchiveMode.Create, true))
			{
				IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.GetProjectByHandle(nProjectHandle);
				if (bIncludeProject && project != null)
				{
					ZipArchiveEntry entry = archive.CreateEntry(PROJECT + Path.GetFileName(project.Path));
					if (File.Exists(project.Path))
						using (Stream stream = entry.Open())
						using (Stream file = File.OpenRead(project.Path))
							file.CopyTo(stream);
				}
				foreach (IProjectArchiveItem item in items ?? new IProjectArchiveItem[0])
					archive.CreateEntry(ITEMS + TypeGuidAttribute.FromObject(item.Category).Guid.ToString() + "/" + item.Id);
				foreach (string stFile in additionalFiles ?? new string[0])
					archive.CreateEntryFromFile(stFile, FILES + Path.GetFileName(stFile));
				using (StreamWriter writer = new StreamWriter(archive.CreateEntry(COMMENT).Open(), Encoding.UTF8))
					writer.Write(stComment ?? string.Empty);
			}
		}

		/// <summary>
		/// Reads the archive's project file name, items, entry names and comment (the last out value).
		/// </summary>
		public void LoadArchiveFile(Stream input, out string stPrimaryFileName, out IEnumerable<IProjectArchiveItem> items, out IEnumerable<string> allItemNames, out string stChecksum)
		{
			using (ZipArchive archive = new ZipArchive(input, ZipArchiveMode.Read, true))
			{
				stPrimaryFileName = archive.Entries.Where(e => e.FullName.StartsWith(PROJECT)).Select(e => e.Name).FirstOrDefault();
				items = archive.Entries.Where(e => e.FullName.StartsWith(ITEMS)).Select(e => e.FullName.Substring(ITEMS.Length).Split(new[] { '/' }, 2))
					.Select(parts => (IProjectArchiveItem)new Item(ComponentManager.Singleton.TryCreateInstance(new Guid(parts[0])) as IProjectArchiveCategory, parts[1])).ToList();
				allItemNames = archive.Entries.Select(e => e.FullName).ToList();
				ZipArchiveEntry comment = archive.GetEntry(COMMENT);
				stChecksum = null;
				if (comment != null)
					using (StreamReader reader = new StreamReader(comment.Open(), Encoding.UTF8))
						stChecksum = reader.ReadToEnd();
			}
		}

		/// <summary>
		/// Writes the project file to the project path (none without one) and each additional file named
		/// in the archive to the path it is given; an existing file is kept when the notify handler does
		/// not answer Yes.
		/// </summary>
		public bool ExtractArchiveFile(Stream input, string stProjectPath, IEnumerable<IProjectArchiveItem> items, IDictionary<string, string> additionalFiles, IExtractProjectArchiveNotifyHandler notifyHandler)
		{
			using (ZipArchive archive = new ZipArchive(input, ZipArchiveMode.Read, true))
			{
				var targets = new Dictionary<ZipArchiveEntry, string>();
				ZipArchiveEntry project = archive.Entries.FirstOrDefault(e => e.FullName.StartsWith(PROJECT));
				if (project != null && stProjectPath != null)
					targets[project] = stProjectPath;
				foreach (KeyValuePair<string, string> file in additionalFiles ?? new Dictionary<string, string>())
				{
					ZipArchiveEntry entry = archive.GetEntry(FILES + file.Key);
					if (entry != null)
						targets[entry] = file.Value;
				}
				foreach (KeyValuePair<ZipArchiveEntry, string> target in targets)
				{
					if (File.Exists(target.Value) && (notifyHandler == null || notifyHandler.PromptOverwrite(target.Value, null) != PromptOverwriteResult.Yes))
						continue;
					Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target.Value)));
					target.Key.ExtractToFile(target.Value, true);
				}
			}
			return true;
		}

		private class Item : IProjectArchiveItem
		{
			public Item(IProjectArchiveCategory category, string stId)
			{
				Category = category;
				Id = stId;
			}

			public IProjectArchiveCategory Category { get; }

			public string Id { get; }
		}
	}
}
