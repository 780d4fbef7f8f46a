/*
 * Imports EDS text through the device description converter component and checks the generated
 * device descriptions. Import writes the text as dev.eds into a per-test folder and creates a new
 * converter from the factory. Description reads one generated description back as XML, and Default
 * finds a parameter's default value by id. EtherNet/IP gives one description, an EDS for both
 * networks gives a DeviceNet one first, and rejected files give a single message.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Product.Tests
{
	public class EdsConverterTests : IDisposable
	{
		// EdsDeviceDescriptionConverterFactory, as the device repository asks for it.
		private static readonly Guid FactoryGuid = new Guid("{1ce4a9c1-37d3-496c-9e80-cd99ad3807ee}");

		/// <summary>
		/// xUnit creates a new instance per test, so each test gets its own folder; Dispose deletes
		/// it with everything in it.
		/// </summary>
		private readonly string _dir = Path.Combine(Path.GetTempPath(), "eds031_" + Guid.NewGuid().ToString("N"));

		public EdsConverterTests()
		{
			Directory.CreateDirectory(_dir);
		}

		public void Dispose()
		{
			Directory.Delete(_dir, true);
		}

		private IDeviceDescriptionConverter Import(string eds, out bool imported)
		{
			string path = Path.Combine(_dir, "dev.eds");
			File.WriteAllText(path, eds);
			// A new converter per import keeps its descriptions and messages apart from earlier
			// imports, even within one test.
			var converter = ComponentManager.Singleton.CreateInstance<IDeviceDescriptionConverterFactory>(FactoryGuid).Create();
			using (var stream = File.OpenRead(path))
				imported = converter.Import(stream, path);
			return converter;
		}

		private static XElement Description(IDeviceDescriptionConverter converter, int index, out string name)
		{
			using (var stream = new MemoryStream())
			{
				// The converter writes the XML into the stream and returns the device name; the
				// stream is rewound before loading.
				name = converter.GetDeviceDescription(index, stream);
				stream.Position = 0;
				return XElement.Load(stream);
			}
		}

		private static string Default(XElement description, long parameterId)
		{
			// Single throws unless exactly one parameter has the id, and the long cast throws on a
			// parameter without ParameterId.
			return description.Descendants("Parameter").Single(p => (long)p.Attribute("ParameterId") == parameterId).Element("Default").Value;
		}

		/// <summary>
		/// Shared identity section. The two quoted pieces of ProdName join into "Sample Adapter",
		/// and the text after '$' is a comment. ProdType 0x0C is 12 and ProdCode 100 is 0x64.
		/// </summary>
		private const string Identity =
			"[File]\n  DescText = \"test\";\n" +
			"[Device]\n  VendCode = 1;\n  VendName = \"My Vendor\";  $ the maker\n  ProdType = 0x0C;\n  ProdCode = 100;\n" +
			"  MajRev = 2;\n  MinRev = 10;\n  ProdName = \"Sample\"\n     \" Adapter\";\n  Catalog = \"1234-AB\";\n";

		[Fact]
		public void EtherNetIpEdsBecomesScannerTargetDescription()
		{
			File.WriteAllBytes(Path.Combine(_dir, "dev.ico"), new byte[] { 0, 0, 1, 0 });
			bool imported;
			var converter = Import(Identity + "[Device Classification]\n  Class1 = EtherNetIP;\n", out imported);
			try
			{
				Assert.True(imported);
				Assert.Equal(1, converter.DeviceDescriptionCount);
				string name;
				var description = Description(converter, 0, out name);
				Assert.Equal("Sample Adapter", name);

				var identification = description.Element("Device").Element("DeviceIdentification");
				Assert.Equal("101", identification.Element("Type").Value);
				// Vendor, product type and product code appear as four-digit hex joined by '_': 1
				// gives 0001, 0x0C gives 000C and 100 gives 0064.
				Assert.Equal("0001_000C_0064", identification.Element("Id").Value);
				// Revisions appear in hex, so MinRev 10 becomes a.
				Assert.Equal("Major Revision=16#2, Minor Revision = 16#a", identification.Element("Version").Value);
				Assert.Equal("4.2.0.0", (string)description.Attribute("importPluginVersion"));

				var connector = description.Descendants("Connector").Single();
				Assert.Equal("Common.EthernetIPScanner", (string)connector.Attribute("interface"));
				// The parameters carry the identity: 0x200 holds VendCode 1, 0x201 holds ProdType
				// as decimal 12 and 0x206 holds the vendor name in single quotes.
				Assert.Equal("1", Default(description, 0x200));
				Assert.Equal("12", Default(description, 0x201));
				Assert.Equal("'My Vendor'", Default(description, 0x206));
				Assert.Equal("[192,168,0,2]", Default(description, 0x100));

				// The vendor's string id loses the characters that are no identifier.
				Assert.Equal("local:MyVendor", description.Descendants("Vendor").Single().Value);
				// The icon lying beside the EDS is found and serves as image too.
				var files = description.Element("Files").Elements("File").ToList();
				Assert.Contains(files, f => (string)f.Attribute("identifier") == "DeviceIcon" && f.Value == "dev.ico");
				Assert.Contains(files, f => (string)f.Attribute("identifier") == "EDSFile" && f.Value == "dev.eds");
				Assert.Equal("local:DeviceIcon", description.Descendants("Image").Single().Value);
			}
			finally
			{
				// CleanUp runs even if an assertion fails.
				converter.CleanUp();
			}
		}

		[Fact]
		public void EdsForTwoNetworksGivesDeviceNetAndEtherNetIpDescriptions()
		{
			bool imported;
			var converter = Import(Identity + "[Device Classification]\n  Class1 = DeviceNet;\n  Class2 = EtherNetIP;\n", out imported);
			Assert.True(imported);
			Assert.Equal(2, converter.DeviceDescriptionCount);
			string name;
			// Descriptions come in class order, DeviceNet at index 0 and EtherNet/IP at index 1,
			// each with its own type, connector and plugin version.
			var deviceNet = Description(converter, 0, out name);
			Assert.Equal("49", deviceNet.Descendants("DeviceIdentification").Single().Element("Type").Value);
			Assert.Equal("Common.DeviceNet", (string)deviceNet.Descendants("Connector").Single().Attribute("interface"));
			Assert.Equal("RangeAddress", (string)deviceNet.Descendants("Parameter").Single(p => (long)p.Attribute("ParameterId") == 0x100).Attribute("type"));
			Assert.Equal("3.4.3.0", (string)deviceNet.Attribute("importPluginVersion"));
			var enip = Description(converter, 1, out name);
			Assert.Equal("101", enip.Descendants("DeviceIdentification").Single().Element("Type").Value);
		}

		[Fact]
		public void RejectedEdsFilesLeaveMessages()
		{
			bool imported;
			// A modular EtherNet/IP module needs a Connection Manager section.
			var converter = Import(Identity + "[Device Classification]\n  Class1 = EtherNetIP;\n[Modular]\n  Rack1 = 1, 0x0C, 5, 1, 1, 4;\n", out imported);
			Assert.False(imported);
			Assert.Equal(0, converter.DeviceDescriptionCount);
			// Single also checks that exactly one message is left.
			var message = ((IDeviceDescriptionConverterMessages)converter).Messages.Single();
			Assert.Equal(DeviceDescriptionMessageSeverity.FATALERROR, message.Severity);
			Assert.Contains("Connection Manager", message.Message);

			// Any modular DeviceNet EDS is rejected.
			converter = Import(Identity + "[Modular]\n  Rack1 = 1, 0x0C, 5, 1, 1, 4;\n", out imported);
			Assert.False(imported);
			Assert.Contains("DeviceNet", ((IDeviceDescriptionConverterMessages)converter).Messages.Single().Message);

			// An EDS without its identity numbers cannot be read.
			converter = Import("[Device]\n  VendName = \"x\";\n", out imported);
			Assert.False(imported);
			Assert.Contains("EDS", ((IDeviceDescriptionConverterMessages)converter).Messages.Single().Message);
		}
	}
}
