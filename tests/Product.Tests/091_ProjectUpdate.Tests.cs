/*
 * Checks the project update command in three ways. First, it is found by its type GUID, with its
 * batch words and name, and is disabled while no application is active. Second, it is run end to
 * end in a separate process, through a Python script that builds a project, saves it and then
 * updates it. Third, the target update service resets its shared state when it refuses its
 * arguments. The first and third tests work inside the component manager, whose singletons outlive
 * each test, so the first test puts back the active application it clears.
 */
using System;
using System.IO;
using DependencyInjection;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using ProjectUpdate;
using ProjectUpdate.Services;
using Xunit;

namespace Product.Tests
{
	public class ProjectUpdateTests
	{
		/// <summary>
		/// Resolves a type through the service provider held by the IServiceManager system instance
		/// and returns it as object for the caller to cast.
		/// </summary>
		static object Service(Type type) => ComponentManager.Singleton.GetSystemInstance<IServiceManager>().ServiceProvider.GetService(type);

		[Fact]
		public void UpdateCommand_IsFoundByTypeGuid_AndIsDisabledWithoutAnActiveApplication()
		{
			var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{53C84388-0B4D-4D13-B782-ADAE04118CF9}"));
			// BatchCommand is the word path a script uses to reach the command, as in
			// system.commands['project', 'update'] in the next test.
			Assert.Equal(new[] { "project", "update" }, command.BatchCommand);
			Assert.Equal("Project update", command.Name);
			Assert.False(command.IsVisible(true));
			// Another test's project may have left a controller, whose application the host made the active one.
			var project = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().Projects.PrimaryProject;
			// The current active application is kept so the finally block can put it back; with no
			// primary project nothing is changed or restored.
			Guid active = project?.ActiveApplication ?? Guid.Empty;
			if (project != null)
				project.ActiveApplication = Guid.Empty;
			try
			{
				// With the active application cleared to Guid.Empty, Enabled must be false.
				Assert.False(command.Enabled);
			}
			finally
			{
				if (project != null)
					project.ActiveApplication = active;
			}
		}

		// The program updates a saved project's controller to the newer version imported since, then saves and reopens the project.
		[Fact]
		public void UpdateCommand_UpdatesTheControllerOfASavedProjectToTheNewerVersion()
		{
			// The same temp folder serves every run: CreateDirectory leaves an existing folder as
			// it is, and the files below are overwritten.
			string stFolder = Path.Combine(Path.GetTempPath(), "t091-update");
			Directory.CreateDirectory(stFolder);
			string stResult = Path.Combine(stFolder, "result.txt"), stScript = Path.Combine(stFolder, "update.py");
			foreach (string stVersion in new[] { "1.0.0.0", "1.1.0.0" })
				File.WriteAllText(Path.Combine(stFolder, stVersion + ".devdesc.xml"), "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>Update PLC</Id><Version>" + stVersion +
					"</Version></DeviceIdentification><DeviceInfo><Name>PLC</Name><Vendor>Maker</Vendor></DeviceInfo></Device></DeviceDescription>");
			// The script's order matters: import the old description, create the project, add Plc,
			// save, import the new description, run the update, then write the controller's
			// version to the result file.
			File.WriteAllText(stScript,
				"device_repository.import_device(r'" + Path.Combine(stFolder, "1.0.0.0.devdesc.xml") + "', device_repository.sources[0])\n" +
				"p = projects.create(r'" + Path.Combine(stFolder, "Update.project") + "', True)\n" +
				"p.add('Plc', DeviceID(4096, 'Update PLC', '1.0.0.0'))\n" +
				"p.save()\n" +
				"device_repository.import_device(r'" + Path.Combine(stFolder, "1.1.0.0.devdesc.xml") + "', device_repository.sources[0])\n" +
				"system.commands['project', 'update'].execute('Update PLC', '1.1.0.0', 'MT9000', 'noui')\n" +
				"with open(r'" + stResult + "', 'w') as f: f.write(projects.primary.find('Plc')[0].get_device_identification().version)\n");
			// Removing an earlier run's result keeps a stale file from passing the test when the
			// script stops before writing; File.Delete does nothing when the file is missing.
			File.Delete(stResult);

			var run = MT9000Process.Run("--noui --runscript \"" + stScript + "\"");

			// The process's error text becomes the failure message when the exit code is not zero.
			Assert.True(run.exitCode == 0, run.error);
			Assert.Equal("1.1.0.0", File.ReadAllText(stResult));
		}

		[Fact]
		public void RunTargetUpdate_ResetsTheSharedStateEvenWhenTheArgumentsAreRefused()
		{
			// Both lookups must give the same object, so the state set below is the state the
			// update service works on.
			var info = (ITargetUpdateInformationProvider)Service(typeof(ITargetUpdateInformationProvider));
			Assert.Same(info, ComponentManager.Singleton.GetSystemInstance<ITargetUpdateInformationProvider>());
			// Leaves the shared state as an unfinished update would, so the test can see it
			// cleared.
			info.IsExecuting = true;
			info.NewProfileName = "Left over";

			var run = (IRunTargetUpdate)Service(typeof(IRunTargetUpdate));
			// The argument pair must be refused with an ArgumentException or a type derived from
			// it; the asserts after it check that the state was reset anyway.
			Assert.ThrowsAny<ArgumentException>(() => run.Execute(new[] { "1001 0001", "1.0.0.0" }, null));

			Assert.False(info.IsExecuting);
			// After the reset the profile name and PLC description are unset, and reading them
			// throws instead of returning the old values.
			Assert.Throws<InvalidOperationException>(() => info.NewProfileName);
			Assert.Throws<InvalidOperationException>(() => info.NewPlcDescription);
		}
	}
}
