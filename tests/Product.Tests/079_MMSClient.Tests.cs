using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MMS.Client.SCLs;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Product.Tests
{
	public class MmsClientTests
	{
		private static IDeviceObject Device(int type, string id)
		{
			var identification = LmObject.Of<IDeviceIdentification>(new Dictionary<string, object> { ["Type"] = type, ["Id"] = id });
			return LmObject.Of<IDeviceObject>(new Dictionary<string, object> { ["DeviceIdentification"] = identification });
		}

		[Fact]
		public void EditorFactories_TakeTheClientAndItsIedsEachByTypeAndId()
		{
			var factories = new[] { "{2BB54E62-6CA6-4D51-B3E6-B56029291BED}", "{F24628BC-1FF0-4D69-902E-BB947A7F71D9}" }
				.Select(guid => ComponentManager.Singleton.CreateInstance<IDeviceEditorFactory>(new Guid(guid))).ToArray();
			int[] Matches(IDeviceObject device) => factories.Select(f => f.GetMatch(device)).ToArray();

			Assert.Equal(new[] { 1000, -1 }, Matches(Device(43514, "160E 1850")));
			Assert.Equal(new[] { -1, 1000 }, Matches(Device(43512, "160E 1851")));
			Assert.Equal(new[] { -1, -1 }, Matches(Device(43514, "160E 1851")));
		}

		[Fact]
		public void GetSclDocument_BindsTheSclPrefixToTheRootNamespace()
		{
			string path = Path.GetTempFileName();
			try
			{
				File.WriteAllText(path, "<SCL xmlns=\"http://www.iec.ch/61850/2003/SCL\"><IED name=\"IED1\"/></SCL>");
				var getDocument = ComponentManager.Singleton.CreateInstance<IGetSCLDocument>(new Guid("{D852E6E3-2371-4D13-8BBC-D38C3ABC5712}"));
				ISCLDocument document = getDocument.Execute(path);
				Assert.Equal("http://www.iec.ch/61850/2003/SCL", document.NamespaceManager.LookupNamespace("scl"));
				Assert.Equal("IED1", (string)document.SCLXdocument.Root.Elements().Single().Attribute("name"));
			}
			finally
			{
				File.Delete(path);
			}
		}
	}

	[Collection("ScriptEngine")]
	public class MmsClientEditorTests
	{
		// The device editor frame opens the editors of the client and its IED, added by the program from their descriptions, with their pages.
		[Fact]
		public void DeviceEditorFrame_OpensTheEditorsWithTheirPages()
		{
			Assert.Equal(new[] { "MmsClientDeviceEditor: MmsClientGeneralParametersPage", "IedDeviceEditor: IedGeneralPage, IedMappingsPage, IedReportsPage" },
				BindingDevices.OpenEditors(new string[0], (43514, new[] { Type.GetType("MMS.Client.Bindings.MmsClientDeviceBinding, Product") }), (43512, new[] { Type.GetType("MMS.Client.IEDs.Bindings.IedDeviceBinding, Product"), typeof(MMS.Client.IEDs.Bindings.IedReportsBinding), typeof(MMS.Client.IEDs.Bindings.IedMappingBinding) })));
		}
	}
}
