/*
 * Exercises two components created from fixed type GUIDs against the host's system instances. The
 * first test builds a temporary project holding three device objects and a folder. It swaps the
 * target settings collection so that each device identification maps to its own settings, then
 * expects the provider to return the code generator GUID and only the one callback that is a real,
 * non-empty GUID. The second test sets the host compiler version and checks which placeholders the
 * resolution answers for that version. Both tests restore the shared singleton state they change
 * in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ELREVIA.InstallerIntegration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Product.Tests
{
	public class ProjectLanguageModelProviderTests
	{
		[Fact]
		public void RequiredTypeGuids_AreTheValidCodeGeneratorAndMemoryCallbackGuidsOfTheDevices()
		{
			Guid codeGenerator = Guid.NewGuid(), callback = Guid.NewGuid();
			var settings = new Dictionary<IDeviceIdentification, ITargetSettings>();
			IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine3>().Projects.CreateProject(Path.GetTempPath(), "Lmp" + Guid.NewGuid().ToString("N"));
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			// The three callback values are text that does not parse as a GUID, a real GUID and
			// the empty GUID; only the second is expected among the results.
			foreach (string stCallback in new[] { "no guid", callback.ToString(), Guid.Empty.ToString() })
			{
				var id = LmObject.Of<IDeviceIdentification>(new Dictionary<string, object>());
				var device = new DeviceSettings();
				device.Values["codegenerator\\codegenerator-guid"] = codeGenerator.ToString();
				device.Values["codegenerator\\memory-allocation-callback"] = stCallback;
				settings[id] = device;
				// Each device object carries the identification that the settings lookup below
				// maps to this loop's settings.
				objectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), LmObject.Of<IObject>(new Dictionary<string, object> { ["DeviceIdentification"] = id }, typeof(IDeviceObject)), "Device", -1);
			}
			// This object has no device identification, and the expected result shows that it adds
			// no GUIDs.
			objectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), LmObject.Of<IObject>(new Dictionary<string, object>()), "Folder", -1);

			var targetSettingsMgr = (HostTargetSettingsManager)ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>();
			ITargetSettingsCollection old = targetSettingsMgr.Settings;
			targetSettingsMgr.Settings = LmObject.Of<ITargetSettingsCollection>(new Dictionary<string, object>
			{
				["GetTargetSettingsById"] = (Func<IDeviceIdentification, ITargetSettings>)(id => settings[id]),
			});
			try
			{
				var provider = ComponentManager.Singleton.CreateInstance<IRequiredTypeGuidProvider>(new Guid("{3368BF2B-325E-435F-A653-5C9321154DD5}"));
				// The code generator GUID appears once although all three devices name it, so
				// repeats are merged; ordering both sides makes the comparison ignore sequence.
				Assert.Equal(new[] { codeGenerator, callback }.OrderBy(g => g), provider.GetRequiredTypeGuids(project.Handle).OrderBy(g => g));
			}
			finally
			{
				targetSettingsMgr.Settings = old;
			}
		}

		[Fact]
		public void SecondLevelResolution_ResolvesTheEssentialsLibrariesFromCompiler3_5_18()
		{
			var compilerVersionMgr = (HostCompilerVersionManager)ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager>();
			Version old = compilerVersionMgr.CompilerVersion;
			try
			{
				var resolution = ComponentManager.Singleton.CreateInstance<ISecondLevelPlaceholderResolution2>(new Guid("{59A86042-F01D-46A6-8A9B-BBE7D8D3E2EE}"));
				compilerVersionMgr.CompilerVersion = new Version(3, 5, 18, 0);
				Assert.Equal("ElreVia Memory Manager, 3.5.18.0 (3S - Smart Software Solutions GmbH)", resolution.ResolvePlaceholder(null, Guid.Empty, "CDS_MemMan", null, out string stNamespace, out string stInfo));
				Assert.Equal("CMM", stNamespace);
				Assert.Contains(resolution.GetType().Assembly.GetName().Version.ToString(), stInfo);
				Assert.Null(resolution.ResolvePlaceholder(null, Guid.Empty, "Other", null, out stNamespace, out stInfo));

				compilerVersionMgr.CompilerVersion = new Version(3, 5, 17, 0);
				Assert.Null(((ISecondLevelPlaceholderResolution)resolution).ResolvePlaceholder(null, Guid.Empty, "BreakpointLogging", null, out stNamespace));
			}
			finally
			{
				compilerVersionMgr.CompilerVersion = old;
			}
		}
	}
}
