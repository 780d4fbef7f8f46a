/*
 * Tests the memory consumption feature. Compile messages of the form "Memory area N highest used
 * address: X" fill a cache and an editor page that compares usage with the controller's limits.
 * MemoryConsumptionConstraints078 enables the feature only for controller "PLC-086". InProject
 * builds a controller and an application under a project handle, swaps the target settings and the
 * primary project, and restores both afterwards. The values loader is created once before any
 * report is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CodeBase.CommonInterfaces;
using CodeBase.Messages;
using MemoryConsumption;
using MemoryConsumption.CompilationMessage;
using MemoryConsumption.Enums;
using MemoryConsumption.MemoryValuesLoad;
using MemoryConsumption.Page.Bindings;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Product.Tests
{
	public class MemoryConsumptionApplication078 : HostObject, IApplicationObject { }

	public class MemoryConsumptionPou078 : HostObject { }

	/// <summary>
	/// A device family enabling the feature for its controller, as 087's constraints do: here the
	/// Vickie controller of 086's tests.
	/// </summary>
	[TypeGuid("{6B0F3C52-1D07-4E55-9E0A-07807807A001}")]
	public class MemoryConsumptionConstraints078 : IMemoryConsumptionConstraints
	{
		/// <summary>
		/// A null identification gives a null Id, so the feature stays off.
		/// </summary>
		public bool ShouldEnableMemoryConsumptionFeature(IDeviceIdentification plcIdentification) => plcIdentification?.Id == "PLC-086";
	}

	public class MemoryConsumptionTests
	{
		/// <summary>
		/// The lazy creates the loader instance once per process, before the first reported message
		/// that it must see.
		/// </summary>
		private static readonly Lazy<bool> s_loaderStarted = new Lazy<bool>(() =>
		{
			ComponentManager.Singleton.GetSystemInstance<MemoryValuesLoader>();
			return true;
		});

		private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		private static HostProjects Projects => (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;

		/// <summary>
		/// Opens a primary project whose active application lies under a controller of the given
		/// id, runs the test in it and restores the project and the target settings.
		/// </summary>
		private static void InProject(int handle, string plcId, DeviceSettings settings, Action<Guid, Guid> run)
		{
			Guid plc = NextoVickieTests.AddDevice(handle, Guid.Empty, 4096, plcId);
			Guid app = ObjectMgr.AddObject(handle, plc, Guid.NewGuid(), new MemoryConsumptionApplication078(), "Application", -1);
			var targetSettingsMgr = (HostTargetSettingsManager)ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>();
			ITargetSettingsCollection oldSettings = targetSettingsMgr.Settings;
			IProject oldProject = Projects.PrimaryProject;
			// The replacement collection returns the given settings for any identification.
			targetSettingsMgr.Settings = LmObject.Of<ITargetSettingsCollection>(new Dictionary<string, object>
			{
				["GetTargetSettingsById"] = (Func<IDeviceIdentification, ITargetSettings>)(id => settings),
			});
			try
			{
				Projects.PrimaryProject = new HostProject { Handle = handle, ActiveApplication = app };
				run(plc, app);
			}
			finally
			{
				Projects.PrimaryProject = oldProject;
				targetSettingsMgr.Settings = oldSettings;
			}
		}

		/// <summary>
		/// The message has project handle -1 and an empty object guid.
		/// </summary>
		private static void Report(string text, Severity severity = Severity.Information) =>
			CompilationMessageStore.AddMessage(new CompilationMessage(-1, Guid.Empty, text, severity));

		[Fact]
		public void EditorPage_ShowsTheBuildsAreaUsageAgainstTheControllersLimits()
		{
			Assert.True(s_loaderStarted.Value);
			var settings = new DeviceSettings();
			// Area 0 is limited to 1000, areas 1 and 2 together to 0x100 (256), and area 6 to
			// 4000.
			settings.Values[@"memory-layout\areas\area_0\maximal-area-size"] = "1000";
			settings.Values["memory-layout\\total-sum-areas"] = "0x100";
			settings.Values[@"memory-layout\areas\area_6\maximal-area-size"] = "4000";
			InProject(7801, "PLC-086", settings, (plc, app) =>
			{
				Report("Memory area 0 highest used address: 950");
				Report("Memory area 1 highest used address: 100");
				Report("Memory area 2 highest used address: 28");
				Report("Memory area 6 highest used address: 3000");
				// The warning-level 9999 is not used: area 6 stays at 3000 of 4000.
				Report("Memory area 6 highest used address: 9999", Severity.Warning);

				var factory = ComponentManager.Singleton.CreateInstance<IDeviceEditorFactory>(new Guid("{9E1A0AE8-CFFC-43B9-90E7-90857AC42F67}"));
				IDeviceObject device = (IDeviceObject)ObjectMgr.GetObjectToRead(7801, plc).Object;
				Assert.Equal(1000, factory.GetMatch(device));
				IDeviceEditor editor = factory.Create(device, null);
				editor.Reload();
				IEditorPage page = editor.Pages.Single();
				using (page.Control)
				{
					var rows = (List<MemoryArea>)page.Control.Controls.OfType<DataGridView>().Single().DataSource;
					// Area 0 gives 950/1000 = 95%, areas 1 and 2 give (100 + 28)/256 = 50%, and
					// area 6 gives 3000/4000 = 75%.
					Assert.Equal(new[] { 95.0, 50.0, 75.0 }, rows.Select(row => row.PercentageValue).ToArray());
					// The three rows are Danger at 95%, Safe at 50% and Warning at 75%.
					Assert.Equal(new[] { ConsumptionState.Danger, ConsumptionState.Safe, ConsumptionState.Warning }, rows.Select(row => row.State).ToArray());
					// Area 6 has 4000 - 3000 = 1000 bytes free.
					Assert.Equal(string.Format("{0:N0} bytes", 1000), rows[2].FreeMemory);
				}
			});
		}

		[Fact]
		public void EditorFactory_IsNotOfferedForADeviceNoFamilyEnables()
		{
			var factory = ComponentManager.Singleton.CreateInstance<IDeviceEditorFactory>(new Guid("{9E1A0AE8-CFFC-43B9-90E7-90857AC42F67}"));
			// "PLC-078" is enabled by no family, so the factory scores -1.
			Assert.Equal(-1, factory.GetMatch(new HostDeviceObject(NextoSetTests.Ident(4096, "PLC-078"))));
		}

		[Fact]
		public void ValuesLoader_ZeroesRetainAndPersistentWhenCodeFollowsSymbolic_AndClearsAllOnAProjectSwitch()
		{
			Assert.True(s_loaderStarted.Value);
			Report("Memory area 1 highest used address: 10");
			Report("Memory area 2 highest used address: 20");
			Report("Memory area 0 highest used address: 30");
			Report("Memory area 6 highest used address: 40");
			// Area 0 is symbolic and area 6 is code. Areas 1 and 2 were reported first, but they
			// read 0 once code follows symbolic.
			Assert.Equal(new float[] { 30, 0, 0, 40 }, new[] { MemoryValuesCache.SymbolicMemoryAreaHighestAddress, MemoryValuesCache.RetainMemoryAreaHighestAddress,
				MemoryValuesCache.PersistentMemoryAreaHighestAddress, MemoryValuesCache.CodeMemoryAreaHighestAddress });

			IProject old = Projects.PrimaryProject;
			// Switching the primary project and back clears the cache.
			Projects.PrimaryProject = new HostProject { Handle = 7803 };
			Projects.PrimaryProject = old;
			Assert.Equal(0, MemoryValuesCache.SymbolicMemoryAreaHighestAddress + MemoryValuesCache.CodeMemoryAreaHighestAddress);
		}

		[Fact]
		public void AfterCompile_ReportsTheFeatureOnTheTargetDeviceOfAnEnabledController()
		{
			var manager = ComponentManager.Singleton.GetSystemInstance<CompilationMessageManager>();
			var events = ComponentManager.Singleton.GetSystemInstance<IEventManager>();
			// The event manager forwards the language model's AfterCompile; it is raised as it would forward it.
			Action<Guid> afterCompile = guid => ((CompileEventHandler)events.GetType().GetField("AfterCompile", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.GetValue(events))?.Invoke(events, new CompileEventArgs(guid));
			try
			{
				InProject(7802, "PLC-086", null, (plc, app) =>
				{
					afterCompile(app);
					// For the enabled controller, an information message is posted on the
					// controller's object.
					Assert.Contains(CompilationMessageStore.GetMessages(), m => m.ObjectGuid == plc && m.ProjectHandle == 7802 && m.Severity == Severity.Information);
				});
				InProject(7804, "PLC-OTHER", null, (plc, app) =>
				{
					afterCompile(app);
					Assert.DoesNotContain(CompilationMessageStore.GetMessages(), m => m.ProjectHandle == 7804);
				});
			}
			finally
			{
				// Removes the manager's handler from the event manager, so it does not post into
				// later tests.
				events.AfterCompile -= manager.OnAfterCompile;
			}
		}

		[Fact]
		public void BuildCommand_RunsEveryCompileHandlerOfTheActiveApplicationAndShowsTheirMessages()
		{
			var manager = ComponentManager.Singleton.GetSystemInstance<CompilationMessageManager>();
			var languageModels = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			// The throwing handler is added to both events and yields two "Check failed" errors.
			// The manager's AfterCompile handler still reports after it.
			CompileEventHandler failing = (s, e) => { throw new InvalidOperationException("Check failed"); };
			languageModels.BeforeCompile += failing;
			languageModels.AfterCompile += failing;
			languageModels.AfterCompile += manager.OnAfterCompile;
			var versions = (HostCompilerVersionManager)ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager>();
			Version oldVersion = versions.CompilerVersion;
			try
			{
				// With no compiler version set, CompilerVersionToUse falls back to 3.5.20.0.
				versions.CompilerVersion = null;
				InProject(7805, "PLC-086", null, (plc, app) =>
				{
					ObjectMgr.AddObject(7805, app, Guid.NewGuid(), new MemoryConsumptionPou078(), "POU_A", -1);
					ObjectMgr.AddObject(7805, app, Guid.NewGuid(), new MemoryConsumptionPou078(), "POU_B", -1);
					((ICommandManager2)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager).ExecuteCommand(new Guid("{A0DA4287-64ED-459e-81F0-98AB3667A58F}"));

					IMessage[] messages = ComponentManager.Singleton.GetSystemInstance<IMessageStorage>().GetMessages(new HostCompileMessageCategory());
					Assert.Equal(2, messages.Count(m => m.Text == "Check failed" && m.Severity == Severity.Error));
					Assert.Contains(messages, m => m.ObjectGuid == plc && m.Severity == Severity.Information);
					// Both POUs under the application appear in the precompile context's
					// signatures.
					Assert.Equal(new[] { "POU_A", "POU_B" }, languageModels.GetPrecompileContext(app).AllSignatures.Select(sig => sig.OrgName).OrderBy(n => n));
					Assert.Equal(new Version(3, 5, 20, 0), versions.CompilerVersionToUse());
				});
			}
			finally
			{
				versions.CompilerVersion = oldVersion;
				languageModels.BeforeCompile -= failing;
				languageModels.AfterCompile -= failing;
				languageModels.AfterCompile -= manager.OnAfterCompile;
			}
		}
	}
}
