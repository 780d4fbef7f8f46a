/*
 * Tests restore points. An archive created from the primary project carries the comment, and the
 * user name and project id as extra files. The behavioral hooks follow login and logout and delete
 * the project's compare folder when the project closes. The view factory creates no view without a
 * primary project. WithPrimaryProject gives each test its own project in a new temp folder.
 * Afterwards it restores the previous primary project, removes the project and deletes the folder,
 * so no test sees another's files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ProjectArchive;
using RestorePoints;
using RestorePoints.Compare;
using RestorePoints.RestorePoint;
using Xunit;

namespace Product.Tests
{
	public class RestorePointsTests
	{
		/// <summary>
		/// Name of the auxiliary file that holds the project id; it serves both to store the id and
		/// as the key that extracts it from the archive.
		/// </summary>
		private static readonly Guid ProjectIdFile = new Guid("{e31b18b2-37bd-40cd-a4c7-16c5338c3a98}");

		// Runs the test with a primary project of its own, in a folder of its own, with the given id.
		private static void WithPrimaryProject(string stProjectId, Action<IProject, string> test)
		{
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			string folder = Path.Combine(Path.GetTempPath(), "rp" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			IProject old = projects.PrimaryProject;
			IProject project = projects.CreateProject(folder, "Machine");
			// A file is written at the project's path so that it exists on disk to be packed.
			File.WriteAllText(project.Path, "project");
			// With a null id no id file is stored.
			if (stProjectId != null)
				ComponentManager.Singleton.GetSystemInstance<IObjectManager>().PutAuxiliaryFileEntry(project.Handle, ProjectIdFile.ToString(), new MemoryStream(Encoding.UTF8.GetBytes(stProjectId)));
			projects.PrimaryProject = project;
			try
			{
				test(project, folder);
			}
			finally
			{
				projects.PrimaryProject = old;
				projects.Remove(project);
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void CreateArchiveItem_PacksTheProjectWithCommentUserNameAndProjectId()
		{
			WithPrimaryProject("id-1", (project, folder) =>
			{
				string path = Path.Combine(folder, "point.restorepoint");
				// Writes the archive at path from the primary project, with the given comment.
				NewRestorePoint.CreateArchiveItem(path, "before the change");

				var service = ComponentManager.Singleton.CreateInstance<IProjectArchiveService>(new Guid("{F23B52AD-F5EC-4785-BC13-F1FB7F998DB5}"));
				string stUser = Path.Combine(folder, "user"), stId = Path.Combine(folder, "id");
				using (Stream stream = File.OpenRead(path))
				{
					service.LoadArchiveFile(stream, out string stPrimary, out IEnumerable<IProjectArchiveItem> items, out IEnumerable<string> names, out string stComment);
					Assert.Equal("Machine.project", stPrimary);
					Assert.Equal("before the change", stComment);
					// Rewinds the stream that LoadArchiveFile read, so extraction starts from the
					// beginning.
					stream.Seek(0, SeekOrigin.Begin);
					// The map sends the user-name and project-id entries to files in the test
					// folder.
					service.ExtractArchiveFile(stream, null, items, new Dictionary<string, string>
					{
						["d844ea90-042a-4de8-ab60-b445edba7dee"] = stUser,
						[ProjectIdFile.ToString()] = stId,
					}, null);
				}
				// Both extra files hold UTF-32 text.
				Assert.Equal(Environment.UserName, Encoding.UTF32.GetString(File.ReadAllBytes(stUser)));
				Assert.Equal("id-1", Encoding.UTF32.GetString(File.ReadAllBytes(stId)));
				// The additional files were written to the temp folder for the archive only.
				Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), ProjectIdFile.ToString())));
			});
		}

		[Fact]
		public void BehavioralHooks_FollowLoginAndLogoutAndClearTheProjectsCompareFolderOnClosing()
		{
			// The hooks are found by full name among the system instances that need initialization
			// and created as a shared instance, so they are in place before the events below are
			// raised.
			Type hooksType = ComponentManager.Singleton.FindImplementations(typeof(ISystemInstanceRequiresInitialization)).Single(t => t.FullName == "RestorePoints.BehavioralHooks");
			ComponentManager.Singleton.GetShared(hooksType);
			var onlineMgr = (HostOnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
			// IsOnline is static and follows the last login or logout event, even with an empty
			// application GUID.
			onlineMgr.RaiseAfterApplicationLogin(new OnlineEventArgs(Guid.Empty));
			Assert.True(BehavioralHooks.IsOnline);
			onlineMgr.RaiseAfterApplicationLogout(new OnlineEventArgs(Guid.Empty));
			Assert.False(BehavioralHooks.IsOnline);

			WithPrimaryProject("id-" + Guid.NewGuid().ToString("N"), (project, folder) =>
			{
				// Compare folders are keyed by project id; the folder for another id must survive
				// this project's closing.
				string compareFolder = Comparator.GetCompareFolderPath(RestorePoints.Helper.RestorePointHelper.GetProjectId());
				string otherFolder = Comparator.GetCompareFolderPath("other" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(compareFolder);
				Directory.CreateDirectory(otherFolder);
				File.WriteAllText(Path.Combine(compareFolder, "Machine.project"), "extracted");
				((HostObjectManager)ComponentManager.Singleton.GetSystemInstance<IObjectManager>()).RaiseProjectClosing(project.Handle);
				Assert.False(Directory.Exists(compareFolder));
				Assert.True(Directory.Exists(otherFolder));
				Directory.Delete(otherFolder);
			});
		}

		[Fact]
		public void Factory_CreatesNoViewWithoutAProject()
		{
			var factory = ComponentManager.Singleton.CreateInstance<IViewFactory>(new Guid("{e19b9ceb-f938-41aa-806c-f19383f91853}"));
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			// With no primary project Create returns null, while the small icon is still 16 by 16.
			projects.PrimaryProject = null;
			try
			{
				Assert.Null(factory.Create());
				Assert.Equal(new System.Drawing.Size(16, 16), ((RestorePointsFactory)factory).SmallIcon.Size);
			}
			finally
			{
				projects.PrimaryProject = old;
			}
		}
	}
}
