/*
 * Tests the target wizard's services, each created by GUID through the component manager. A test
 * OEM loader writes two temporary YAML files, one defining a feature string and one giving
 * interface counts and features for one target id, and hands both to the settings builder. The
 * constructor defines the product before every test so that those settings can be read. The tests
 * check the target info text, the offered IEC languages, the wizard XML monitor between Setup and
 * Clear, and creating a project from a wizard document after importing a matching device
 * description, which is removed again afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CdsObjectsHelper.Pous;
using OEMSettings;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using TargetWizard;
using TargetWizard.Programs.Services;
using TargetWizard.TargetPages.SelectTargetPage.Factories;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// An OEM plug-in's settings for one target: two Ethernet ports, no serial port, one feature.
	/// </summary>
	[TypeGuid("{3F1D7A52-6C0B-4E7A-9B11-5A2E8C4D1111}")]
	public class TargetWizardTestOemLoader : IOEMSettingsLoader
	{
		/// <summary>
		/// The target file names the feature by its key tw111Feature; the defaults file maps that
		/// key to "Web server", which is the text the info shows.
		/// </summary>
		public void Load(IOEMSettingsBuilder builder)
		{
			var loader = builder.CreateFileLoader(FileLoaderType.Yaml);
			var defaults = Path.GetTempFileName();
			File.WriteAllText(defaults, "OemSettings:\n  Strings:\n    tw111Feature: Web server\n");
			builder.AddConfig(defaults, loader);
			var target = Path.GetTempFileName();
			File.WriteAllText(target, "Information:\n  Interfaces:\n    Ethernet: 2\n    Serial: 0\n  Features: [tw111Feature]\n");
			// The predicate matches only the identification whose Id is "tw111-cpu", as the Target
			// class below returns.
			builder.AddTargetSettings(d => d.Id == "tw111-cpu", loader.LoadSettingsFromFile(target));
		}
	}

	public class TargetWizardTests
	{
		private class Target : IDeviceIdentification
		{
			/// <summary>
			/// Type, Id and Version match the device description imported and the wizard XML used
			/// in the project test.
			/// </summary>
			public int Type => 4096;

			public string Id => "tw111-cpu";

			public string Version => "1.0.0.0";
		}

		/// <summary>
		/// xUnit builds a new instance for every test, so the product is set up again before each
		/// one.
		/// </summary>
		public TargetWizardTests()
		{
			// The program's start names the product before the settings are read.
			CodeBase.ProductDef.Setup("ELREVIA", "MasterTool", "Company", AppDomain.CurrentDomain.BaseDirectory, new Version(3, 5, 16));
		}

		[Fact]
		public void TargetInfoFactory_ListsPresentInterfacesAndFeaturesFromOemSettings()
		{
			var factory = ComponentManager.Singleton.CreateInstance<ITargetInfoFactory>(new Guid("{6FCDF35E-F7A7-48C7-A062-B881BA6D6FF3}"));

			string info = factory.Create(new Target());

			// Ethernet 2 gives "2x Ethernet interface"; Serial 0 leaves out a serial line; lines
			// are joined by Environment.NewLine with none at the end.
			Assert.Equal("• 2x Ethernet interface" + Environment.NewLine + "• Web server", info);
		}

		[Fact]
		public void GetIecLanguages_OffersEveryLanguageButSfcForCyclicPrograms()
		{
			var getLanguages = ComponentManager.Singleton.CreateInstance<IGetIecLanguages>(new Guid("{6B452A7D-74E2-42ED-889E-FC076E6EF53A}"));

			var languages = getLanguages.Execute();

			Assert.DoesNotContain(IecLanguage.SequentialFunctionChart, languages);
			Assert.Contains(IecLanguage.AutomationOrderedListing, languages);
			Assert.Contains(IecLanguage.StructuredText, languages);
		}

		[Fact]
		public void Monitor_ReadsTheWizardXmlBetweenSetupAndClear()
		{
			var monitor = (ITargetWizardXmlMonitorSetting)ComponentManager.Singleton.CreateInstance(new Guid("{7FDBFDB3-3824-4983-8975-FE13DFED045C}"));

			monitor.Setup(XElement.Parse("<Wizard><Target Name='Device' Id='tw111-cpu' /></Wizard>"));
			// Paths are read from the Wizard root element, and an attribute that is absent gives
			// back the default passed in.
			Assert.Equal("tw111-cpu", monitor.WizardXmlProvider.GetStringAttribute("Target/@Id", "none"));
			Assert.Equal("none", monitor.WizardXmlProvider.GetStringAttribute("Target/@Version", "none"));

			monitor.Clear();
			// After Clear the provider is gone, so reads must happen between Setup and Clear.
			Assert.Null(monitor.WizardXmlProvider);
		}

		// The wizard's dialog is WPF, which Mono lacks: the project is made from the document its pages write.
		[Fact]
		public void CreateProject_AddsTheWizardsTargetAndRunsTheHandlersUnderIt()
		{
			// Only checks that the wizard component can be created; its dialog is never shown.
			Assert.NotNull(ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.IProjectWizard>(new Guid("{46C805DE-F0D1-4602-9121-F2035D5AF239}")));
			var repository = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceObject.IDeviceRepository5>();
			// The CPU must be in the repository before a project can add it, so it is imported
			// into the first source from an in-memory description.
			IDeviceIdentification cpu = repository.ImportDevice(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<DeviceDescription><Device><DeviceIdentification><Type>4096</Type>"
				+ "<Id>tw111-cpu</Id><Version>1.0.0.0</Version></DeviceIdentification><DeviceInfo><Name>CPU</Name></DeviceInfo></Device></DeviceDescription>")), repository.Sources[0], "", false);
			var objects = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager>();
			try
			{
				var create = ComponentManager.Singleton.CreateInstance<TargetWizard.Services.ICreateProject>(new Guid("{7FF1AA14-A6E0-4570-B76A-94C08C63623D}"));
				var project = create.Execute(Path.Combine(Path.GetTempPath(), "t111"), XDocument.Parse("<Wizard><Target Name='Device' Type='4096' Id='tw111-cpu' Version='1.0.0.0' /></Wizard>"));

				// Maps every object of the new project to its name, so the asserts can find the
				// device, its task, program and application.
				var names = objects.GetAllObjects(project.Handle).Select(guid => objects.GetMetaObjectStub(project.Handle, guid).Name).ToArray();
				Assert.Contains("Device", names);
				Assert.Contains("MainTask", names);
				Assert.Contains("PLC_PRG", names);
				Assert.Contains("Application", names);
			}
			finally
			{
				// Done in finally so the imported CPU is removed even when an assert fails.
				repository.RemoveDevice(cpu, repository.Sources[0], false);
			}
		}
	}
}
