/*
 * A sample settings loader writes a YAML defaults file and a second file whose values apply only
 * to the device with id cpu-1. The test builds the settings manager through the component manager.
 * It then reads defaults as typed values and reads target values, which fall back to the defaults
 * when the target file lacks a key. Finally it reads localizable values, where a key with a
 * language suffix wins over the plain key for a matching UI culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using OEMSettings;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// A settings loader as an OEM plug-in writes one: found by the component manager through its type guid.
	/// </summary>
	[TypeGuid("{5B0E2C57-2B0B-4C1E-9D38-7C2B3F0B0A90}")]
	public class OEMSettingsTestLoader : IOEMSettingsLoader
	{
		public void Load(IOEMSettingsBuilder builder)
		{
			var loader = builder.CreateFileLoader(FileLoaderType.Yaml);
			var defaults = Path.GetTempFileName();
			// The test expects 1_000 to read as 1000 and null to give a null string.
			File.WriteAllText(defaults, "test090:\n  enabled: true\n  count: 1_000\n  names: [a, b]\n  title: Hello\n  title/de: Hallo\n  greeting: Hi\n  greeting/de: Servus\n  empty: null\n");
			builder.AddConfig(defaults, loader);
			var target = Path.GetTempFileName();
			File.WriteAllText(target, "test090:\n  count: 7\n");
			// The rule tests only the device Id, so only cpu-1 gets the count of 7.
			builder.AddTargetSettings(d => d.Id == "cpu-1", loader.LoadSettingsFromFile(target));
		}
	}

	public class OEMSettingsTests
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so the product is set up before every test.
		/// </summary>
		public OEMSettingsTests()
		{
			// The program's start names the product before the settings are read.
			CodeBase.ProductDef.Setup("ELREVIA", "MasterTool", "Company", AppDomain.CurrentDomain.BaseDirectory, new Version(3, 5, 16));
		}

		private class Device : IDeviceIdentification
		{
			/// <summary>
			/// Type and Version are fixed because the loader's rule never reads them.
			/// </summary>
			public int Type => 4096;

			public string Id { get; set; }

			public string Version => "1.0.0.0";
		}

		[Fact]
		public void Manager_ReadsLoadersYamlWithTargetRulesBeforeDefaultsTypedAndLocalised()
		{
			var manager = ComponentManager.Singleton.CreateInstance<IOEMSettingsManager>(new Guid("{c8300944-97c3-4023-b49d-988eaa86a288}"));

			Assert.True(manager.GetDefaultValue<bool>("test090/enabled"));
			Assert.Equal(1000, manager.GetDefaultValue<int>("test090/count"));
			Assert.Equal(new[] { "a", "b" }, manager.GetDefaultValue<string[]>("test090/names"));
			Assert.Null(manager.GetDefaultValue<string>("test090/empty"));
			// A missing array key gives an empty array rather than null.
			Assert.Empty(manager.GetDefaultValue<string[]>("test090/missing"));
			// count holds an integer, so asking for a double throws instead of converting.
			Assert.Throws<InvalidOperationException>(() => manager.GetDefaultValue<double>("test090/count"));

			Assert.Equal(7, manager.GetTargetValue<int>(new Device { Id = "cpu-1" }, "test090/count"));
			Assert.Equal(1000, manager.GetTargetValue<int>(new Device { Id = "cpu-2" }, "test090/count"));
			// The target file has no enabled key, so the default true is used.
			Assert.True(manager.GetTargetValue<bool>(new Device { Id = "cpu-1" }, "test090/enabled"));

			// The UI culture is saved and restored in finally so other code on this thread keeps
			// its culture.
			var culture = Thread.CurrentThread.CurrentUICulture;
			try
			{
				Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
				Assert.Equal("Hallo", manager.GetLocalizableDefaultValue<string>("test090/title"));
				// The culture is read once per key, as the program fixes it at its start.
				Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
				// No greeting/fr entry exists, so the plain greeting is returned.
				Assert.Equal("Hi", manager.GetLocalizableDefaultValue<string>("test090/greeting"));
			}
			finally
			{
				Thread.CurrentThread.CurrentUICulture = culture;
			}
		}
	}
}
