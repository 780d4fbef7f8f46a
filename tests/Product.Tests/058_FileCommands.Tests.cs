/*
 * Exercises the file commands through the shared component manager: lookup by type guid and batch
 * argument checks, the start page with recent projects, Save As with its naming hook, the
 * load-and-save option page and the project compatibility handler. Each test changes shared system
 * instances, such as the engine's frame, OEM values or the recent-project list, and puts them back
 * in finally. Tests that need files work in their own temporary folder and delete it afterwards.
 * Internal helper types are reached by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.FileCommands;
using Xunit;

namespace Product.Tests
{
	public class FileCommandsTests
	{
		static HostEngine Engine
		{
			get { return (HostEngine)ComponentManager.Singleton.GetSystemInstance<IEngine>(); }
		}

		static HostMessageService Messages
		{
			get { return (HostMessageService)ComponentManager.Singleton.GetSystemInstance<IMessageServiceWithKeys>(); }
		}

		/// <summary>
		/// Each call gives a new folder under the temp path whose name ends in a 32-digit hex guid,
		/// so tests never share files; callers delete it recursively.
		/// </summary>
		static string NewFolder()
		{
			string stFolder = Path.Combine(Path.GetTempPath(), "T058" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(stFolder);
			return stFolder;
		}

		[Fact]
		public void Commands_AreFoundByTypeGuidAndRefuseWrongArguments()
		{
			// Every one of these command ids must belong to the File category and carry a name.
			string[] fileCommands = { "{6D0D9CC5-67A2-46fd-9D29-FDFA326321E5}", "{82D40622-DCC1-414c-ADE2-2068C2C1808A}", "{AA561B90-E851-48a8-9FED-BC7669C5E1D3}", "{CAA0EF1F-6563-49ae-B0E0-80095FB233EF}" };
			foreach (string stGuid in fileCommands)
			{
				IStandardCommand command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid(stGuid));
				Assert.Equal(FileCommandCategory.Guid, command.Category);
				Assert.False(string.IsNullOrEmpty(command.Name));
			}
			ICommandCategory category = ComponentManager.Singleton.CreateInstance<ICommandCategory>(FileCommandCategory.Guid);
			Assert.Equal("File", category.Text);

			IStandardCommand startPage = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{86B061D8-A4F4-4e58-9177-16ED9001C9FF}"));
			// One argument is more than the start page command takes.
			Assert.Throws<BatchTooManyArgumentsException>(() => startPage.ExecuteBatch(new[] { "x" }));
			// Without a frame there is no window to show the start page in.
			Assert.Throws<BatchInteractiveException>(() => startPage.ExecuteBatch(new string[0]));
		}

		[Fact]
		public void ViewStartPage_OpensTheStartPageWithTheRecentProjects()
		{
			// The recent-project list lives on an internal helper type, so its static PickList
			// property is read by reflection.
			PickList pickList = (PickList)typeof(FileCommandCategory).Assembly.GetType("PELTELOR.ElreVia.FileCommands.OptionsHelper").GetProperty("PickList").GetValue(null);
			string stPath = Path.Combine(Path.GetTempPath(), "Recent058.project");
			pickList.Add(stPath, false);
			// The engine's frame is swapped for a new one and restored in finally, so later tests
			// see the old frame.
			IFrame oldFrame = Engine.Frame;
			HostFrame frame = new HostFrame();
			Engine.Frame = frame;
			try
			{
				ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{86B061D8-A4F4-4e58-9177-16ED9001C9FF}")).ExecuteBatch(new string[0]);
				Control view = frame.ActiveView.Control;
				// The frame's window shows the view on a tab of its own, under the menu of the registered commands.
				frame.Form.Show();
				Func<Control, Control[]> all = null;
				// Flattens the control tree into each child followed by all its descendants; all
				// is declared first so that the lambda can call itself.
				all = c => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(all(x))).ToArray();
				Assert.IsType<TabPage>(view.Parent);
				// The recent project appears as a visible link named by its file name without the
				// extension.
				Assert.Contains(all(frame.Form).OfType<LinkLabel>(), l => l.Text == "Recent058" && l.Visible);
				Assert.NotEmpty(frame.Form.MainMenuStrip.Items);
			}
			finally
			{
				Engine.Frame = oldFrame;
				frame.Form.Dispose();
				// Stepping i back after Remove keeps the entry that slides into the removed slot
				// from being skipped.
				for (int i = 0; i < pickList.Count; i++)
					if (pickList.GetPath(i) == stPath)
						pickList.Remove(i--);
			}
		}

		[Fact]
		public void SaveAs_SavesUnderTheNewPathChecksNamesAndKeepsTheOldPathOnFailure()
		{
			string stFolder = NewFolder();
			IProject project = Engine.Projects.CreateProject(stFolder, "Machine", ProjectAttributes.Primary);
			try
			{
				IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
				IObject gvlObject = ComponentManager.Singleton.CreateInstance<IObjectFactory>(new Guid("{5b8aa524-6574-48c0-b33e-215c0dabb02d}")).Create();
				// Adds the object at the top level; the returned guid is compared with the copy's
				// objects later.
				Guid gvl = objectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), gvlObject, "GVL", -1);
				project.Save();
				string stNewPath = Path.Combine(stFolder, "Copy.project");
				new FileSaveAsCommand().ExecuteBatch(new[] { stNewPath });

				Assert.True(File.Exists(stNewPath));
				IProject copy = Engine.Projects.OpenProject(stNewPath);
				// The reopened copy holds the same GVL object under the same guid.
				Assert.Equal(new[] { gvl }, objectMgr.GetAllObjects(copy.Handle, "GVL"));
				copy.Close();
				Assert.Equal(stNewPath, project.Path);
				Assert.True(((HostProject)project).ExplicitlySaved);
				Assert.Contains(ComponentManager.Singleton.GetSystemInstance<HostLanguageModelManager>().SavedAs, p => p.Value == stNewPath);

				// The parent folder does not exist, so the save fails: the project must keep the
				// path of the last successful save, and a SaveProjectFailed message is posted.
				string stMissing = Path.Combine(stFolder, "missing", "Other.project");
				new FileSaveAsCommand().ExecuteBatch(new[] { stMissing });
				Assert.Equal(stNewPath, project.Path);
				Assert.Contains(Messages.Messages, m => m.Key == "SaveProjectFailed");

				MethodInfo assertNames = typeof(FileSaveAsCommand).Assembly.GetType("PELTELOR.ElreVia.FileCommands.FileCommandHelper").GetMethod("AssertNamingConventions");
				// The helper returns null when the name is accepted and the convention's message
				// otherwise; with no convention set, any name passes.
				Assert.Null(assertNames.Invoke(null, new object[] { stFolder, "a b", null }));
				// Rejects any name containing a space; the finally block clears it again so that
				// other tests see no convention.
				ProjectNamingConventionDelegate noSpaces = (l, n, t) => n.Contains(" ") ? "No spaces" : null;
				((HostOEMCustomization)Engine.OEMCustomization).SetValue("FileCommands", "ProjectNamingConvention", noSpaces);
				Assert.Equal("No spaces", assertNames.Invoke(null, new object[] { stFolder, "a b", null }));
				Assert.Null(assertNames.Invoke(null, new object[] { stFolder, "ab", null }));
			}
			finally
			{
				((HostOEMCustomization)Engine.OEMCustomization).SetValue("FileCommands", "ProjectNamingConvention", null);
				project.Close();
				Directory.Delete(stFolder, true);
			}
		}

		[Fact]
		public void OptionEditor_ShowsAndStoresTheLoadAndSaveSettingsInTheOptionStorage()
		{
			IOptionKey key = ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.Environment).CreateSubKey("{A45C4DEC-304A-491c-BB07-0413896AA152}");
			key["AutoSaveInterval"] = 25;
			key.DeleteValue("AtStartup2");
			// Only the older start-up value is stored: it is shown, and saved as the newer one.
			key["AtStartup"] = "ShowEmptyEnvironment";

			IOptionEditor editor = ComponentManager.Singleton.CreateInstance<IOptionEditor>(new Guid("{022CB385-DE3F-428d-88B1-2FA512070342}"));
			OptionEditor loadAndSave = (OptionEditor)editor;
			Assert.Equal(OptionRoot.Environment, loadAndSave.OptionRoot);
			using (Form form = new Form())
			{
				Control control = loadAndSave.CreateControl();
				form.Controls.Add(control);
				form.Show();
				string stMessage = null;
				Control failedControl = null;
				Assert.True(loadAndSave.Save(control, ref stMessage, ref failedControl));
			}
			// The interval survives unchanged, and the older start-up value now sits under
			// AtStartup2.
			Assert.Equal(25, key["AutoSaveInterval"]);
			Assert.Equal("ShowEmptyEnvironment", key["AtStartup2"]);
		}

		[Fact]
		public void ProjectCompatibilityHandler_PromptsForTheUpgradeAndUndoesOnCancel()
		{
			// Fetched only so that the handler exists before the engine's Initialized event is
			// raised; the instance itself is not used.
			ComponentManager.Singleton.GetSystemInstance<ProjectCompatibilityHandler>();
			Engine.RaiseInitialized();
			HostObjectManager objectManager = (HostObjectManager)ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

			string stFolder = NewFolder();
			HostProject project = (HostProject)Engine.Projects.CreateProject(stFolder, "Old");
			project.Profile = new Profile();
			// The profile name must appear in the loss-of-data prompt text.
			project.ProfileName = "OldProfile";
			try
			{
				var upgrade = new LossOfDataWarningEventArgs2(project.Handle);
				objectManager.RaiseLossOfDataWarning(upgrade);
				Assert.True(upgrade.UpgradeProfile);
				Assert.Contains(Messages.Messages, m => m.Key == "LossOfDataWarning2" && m.Value.Contains("OldProfile"));

				// The same profile is not asked about twice.
				var again = new LossOfDataWarningEventArgs2(project.Handle);
				objectManager.RaiseLossOfDataWarning(again);
				Assert.False(again.UpgradeProfile);

				var unserializable = new UnserializableDataErrorEventArgs2(project.Handle);
				// The queued Cancel answers the next prompt, which makes the handler undo the
				// operation and skip the upgrade.
				Messages.PromptAnswers.Enqueue(PromptResult.Cancel);
				objectManager.RaiseUnserializableDataError(unserializable);
				Assert.True(unserializable.UndoOperation);
				Assert.False(unserializable.UpgradeProfile);
			}
			finally
			{
				project.Close();
				Directory.Delete(stFolder, true);
			}
		}
	}
}
