using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MMS.Client.SCLs;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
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

		private const string Station = "<SCL xmlns='http://www.iec.ch/61850/2003/SCL'><Communication><SubNetwork name='N'><ConnectedAP iedName='IED1' apName='AP1'><Address><P type='IP'>10.0.0.5</P></Address></ConnectedAP>" +
			"</SubNetwork></Communication><IED name='IED1'><AccessPoint name='AP1'/></IED><DataTypeTemplates><LNodeType id='L'/><DOType id='D'/><DAType id='A'/></DataTypeTemplates></SCL>";

		// Adds a controller, a client under its NET 1 and what the script lines add, selects the object whose guid the script names in the
		// devices view as the host opens it, and chooses the command in the view's context menu, its file dialog answered with the station
		// file, which holds stScl; where asked, the project is then saved and reopened through the host's save and open. check is given the
		// project's handle, the script's scope and the devices view's tree.
		private static void RunCommand(string command, string add, string selected, bool bReopen, Action<int, IScriptScope, System.Windows.Forms.TreeView> check, string stScl = Station)
		{
			string stScd = ScriptHost.WriteFile("Station.scd", stScl);
			string[] files =
			{
				ScriptHost.WriteFile("ScdPlc.devdesc.xml", "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>Scd PLC</Id><Version>1.0</Version></DeviceIdentification><DeviceInfo><Name>PLC</Name></DeviceInfo>" +
					"<Connector moduleType='60000' interface='Common.Ethernet' role='parent' explicit='true' connectorId='2' hostpath='-1'><InterfaceName>NET 1</InterfaceName></Connector></Device></DeviceDescription>"),
				ScriptHost.WriteFile("ScdClient.devdesc.xml", "<DeviceDescription><Device><DeviceIdentification><Type>43514</Type><Id>160E 1850</Id><Version>1.0</Version></DeviceIdentification><DeviceInfo><Name>Client</Name></DeviceInfo>" +
					"<Connector moduleType='43514' interface='Common.Ethernet' role='child' connectorId='1' hostpath='-1'/><Connector moduleType='43514' interface='Mms' role='parent' connectorId='2' hostpath='1'><HostParameterSet>" +
					"<Parameter ParameterId='6' type='std:STRING'><Default>''</Default><Name>Scd</Name></Parameter><Parameter ParameterId='7' type='std:STRING'><Default>''</Default><Name>Hash</Name></Parameter></HostParameterSet></Connector></Device></DeviceDescription>"),
				ScriptHost.WriteFile("ScdIed.devdesc.xml", "<DeviceDescription><Device><DeviceIdentification><Type>43512</Type><Id>160E 1851</Id><Version>1.0</Version></DeviceIdentification><DeviceInfo><Name>Ied</Name></DeviceInfo>" +
					"<Connector moduleType='43513' interface='Mms' role='child' connectorId='1' hostpath='-1'/><Connector moduleType='43512' interface='Ied' role='parent' connectorId='2' hostpath='1'><HostParameterSet>" +
					string.Concat(Enumerable.Range(1, 7).Select(id => "<Parameter ParameterId='" + id + "' type='std:" + (id == 3 ? "UINT'><Default>102" : "STRING'><Default>''") + "</Default><Name>P" + id + "</Name></Parameter>")) +
					"</HostParameterSet></Connector></Device></DeviceDescription>")
			};
			string stProject = Path.Combine(Path.GetTempPath(), "ScriptEngineTests", "Scd.project");
			File.Delete(stProject);
			var projects = (HostProjects)ScriptHost.HostEngine.Projects;
			var objectMgr = (HostObjectManager)ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			IScriptScope scope = null;
			ScriptHost.Run(() =>
			{
				using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					executor.LoadDrivers();
					executor.ProvideObjectForScript("files", files);
					executor.ExecuteSource(
						"for f in files: device_repository.import_device(f, device_repository.sources[0])\n" +
						"p = projects.create(r'" + stProject + "', True)\n" +
						"p.add('Plc', DeviceID(4096, 'Scd PLC', '1.0'))\n" +
						"p.find('NET 1', True)[0].add('Client', DeviceID(43514, '160E 1850', '1.0'))\n" + add +
						"handle, client, application = p.handle, p.find('Client', True)[0].guid, p.active_application.guid\n");
					scope = executor.ScriptScope;
				}
			});
			int handle = scope.GetVariable<int>("handle");
			try
			{
				// The system instances that the program creates at its start and that the devices view's extensions and the commands'
				// checks read (the test host creates system instances on first use).
				ComponentManager.Singleton.GetSystemInstance<SafetySupport.IObjectsImportedManager>();
				ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceEditorCANbus.ICANNotification>();
				// The devices view as the host opens it, the object selected there.
				var tree = (System.Windows.Forms.TreeView)ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Views.IView>(new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}")).Control;
				tree.SelectedNode = tree.Nodes.Find(scope.GetVariable<Guid>(selected).ToString(), true).Single();
				// The file dialog is answered with the file.
				var timer = new System.Windows.Forms.Timer { Interval = 50 };
				timer.Tick += (sender, e) =>
				{
					foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Visible && f.Modal).ToList())
					{
						var controls = new List<System.Windows.Forms.Control> { form };
						for (int i = 0; i < controls.Count; i++)
							controls.AddRange(controls[i].Controls.Cast<System.Windows.Forms.Control>());
						var name = controls.OfType<System.Windows.Forms.ComboBox>().FirstOrDefault(c => c.GetType() == typeof(System.Windows.Forms.ComboBox) && c.DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDown);
						if (name == null)
							continue;
						timer.Stop();
						name.Text = stScd;
						form.AcceptButton.PerformClick();
					}
				};
				timer.Start();
				tree.ContextMenuStrip.Show(tree, System.Drawing.Point.Empty);
				tree.ContextMenuStrip.Items.Cast<System.Windows.Forms.ToolStripItem>().Single(item => item.Text == command).PerformClick();
				timer.Stop();
				if (bReopen)
				{
					ScriptHost.Run(() =>
					{
						using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
						{
							executor.LoadDrivers();
							executor.ExecuteSource("projects.primary.save()\nprojects.primary.close()\np = projects.open(r'" + stProject + "', primary=True)\n" +
								"handle, application = p.handle, p.active_application.guid\n");
							scope = executor.ScriptScope;
						}
					});
					handle = scope.GetVariable<int>("handle");
				}
				check(handle, scope, tree);
			}
			finally
			{
				var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
				foreach (IDeviceDescription description in repository.GetAllDevices().Cast<IDeviceDescription>().ToList())
					repository.RemoveDevice(description.DeviceIdentification, repository.Sources[0], false);
				foreach (IProject project in projects.Projects.Where(p => p.Handle == handle).ToArray())
					project.Close();
				// The shared SCD provider keeps the closed project's SCD file, which a later project's SCL import would merge into.
				((MMS.Client.SCD.ISCDProvider)ComponentManager.Singleton.GetShared(typeof(MMS.Client.Files.SCDProvider))).SCDExternalFileObject = null;
			}
		}

		// The SCD that the client reads back from the application's external file object of the given name.
		private static string ReadScd(int handle, Guid application, string name)
		{
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			var provider = (MMS.Client.SCD.ISCDProvider)ComponentManager.Singleton.GetShared(typeof(MMS.Client.Files.SCDProvider));
			IMetaObjectStub scd = objectMgr.GetMetaObjectStub(handle, objectMgr.GetMetaObjectStub(handle, application).SubObjectGuids.Single(g => objectMgr.GetMetaObjectStub(handle, g).Name == name));
			Assert.IsAssignableFrom<PELTELOR.ElreVia.ExternalFileObject.IExternalFileObject4>(objectMgr.GetObjectToRead(handle, scd.ObjectGuid).Object);
			Assert.True(provider.IsSCDExternalFileFromMmsClient(scd));
			string stRead = provider.GetTemporaryScdFile();
			string stScd = File.ReadAllText(stRead);
			File.Delete(stRead);
			return stScd;
		}

		// The "Import SCD" command, chosen in the devices view's context menu on a client added under the controller's NET 1, embeds the chosen
		// file (zipped) under the application as the host's external file object, which the client then reads the SCD back from; the devices
		// view shows the IED that the import added by the name it renamed it to.
		[Fact]
		public void ImportScdCommand_EmbedsTheScdInTheApplicationAndReadsItBack() => ImportScd(false);

		// Saved and reopened through the host's save and open, the project keeps the controller's NET 1 with the client below it, so the
		// client finds the SCD it imported again.
		[Fact]
		public void ImportScdCommand_TheClientFindsItsScdAgainAfterTheProjectIsReopened() => ImportScd(true);

		private static void ImportScd(bool bReopen)
		{
			RunCommand("Import scd file command", "", "client", bReopen, (handle, scope, tree) =>
			{
				Assert.Equal(Station, ReadScd(handle, scope.GetVariable<Guid>("application"), "Station.scd"));
				Assert.Equal("IED1", tree.Nodes.Find(ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetAllObjects(handle, "IED1").Single().ToString(), true).Single().Text);
			});
		}

		// "Import SCL" on an IED added under a client whose project has no SCD yet starts the project's SCD from the default one, merges the
		// file's IED into it, and names the IED device after it.
		[Fact]
		public void ImportSclCommand_MergesTheIedIntoTheDefaultScdOfAProjectWithoutOne()
		{
			RunCommand("Import scl file command", "p.find('Client', True)[0].add('Ied', DeviceID(43512, '160E 1851', '1.0'), None)\nied = p.find('Ied', True)[0].guid\n", "ied", false, (handle, scope, tree) =>
			{
				System.Xml.Linq.XElement scd = System.Xml.Linq.XElement.Parse(ReadScd(handle, scope.GetVariable<Guid>("application"), "Substation.scd"));
				Assert.Equal(new[] { "Communication", "IED", "DataTypeTemplates" }, scd.Elements().Select(e => e.Name.LocalName));
				Assert.Equal("10.0.0.5", scd.Descendants().Single(e => e.Name.LocalName == "P").Value);
				Assert.Equal("IED1", ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetMetaObjectStub(handle, scope.GetVariable<Guid>("ied")).Name);
			});
		}

		// The device editor frame saves the IED's editor while a TCP port the user typed is still in its field: the field keeps the
		// port, and the port is stored once the field takes it.
		[Fact]
		public void IedEditor_SavedWhileAPortIsTyped_KeepsAndStoresThePort()
		{
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			string[] files = { ScriptHost.WriteFile("Plc.devdesc.xml", "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>1000 0001</Id><Version>1.0</Version></DeviceIdentification><DeviceInfo><Name>Plc</Name></DeviceInfo></Device></DeviceDescription>"),
				ScriptHost.WriteFile("Ied.devdesc.xml", BindingDevices.Description(43512, new[] { Type.GetType("MMS.Client.IEDs.Bindings.IedDeviceBinding, Product"), typeof(MMS.Client.IEDs.Bindings.IedReportsBinding), typeof(MMS.Client.IEDs.Bindings.IedMappingBinding) }, new string[0])) };
			IScriptScope scope = null;
			ScriptHost.Run(() =>
			{
				using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					executor.LoadDrivers();
					executor.ProvideObjectForScript("files", files);
					executor.ExecuteSource("for f in files: device_repository.import_device(f, device_repository.sources[0])\n" +
						"p = projects.create(r'" + Path.Combine(Path.GetTempPath(), "ScriptEngineTests", "Ied.project") + "', True)\n" +
						"p.add('Plc', DeviceID(4096, '1000 0001', '1.0'))\np.find('Plc')[0].add('Ied', DeviceID(43512, '160E 1851', '1.0'), None)\n" +
						"handle, ied = p.handle, p.find('Ied', True)[0].guid\n");
					scope = executor.ScriptScope;
				}
			});
			int handle = scope.GetVariable<int>("handle");
			Guid ied = scope.GetVariable<Guid>("ied");
			try
			{
				PELTELOR.ElreVia.Core.Views.IEditorView view = new PELTELOR.ElreVia.Core.Views.HostFrame().OpenEditorView(objectMgr.GetMetaObjectStub(handle, ied), Guid.Empty, null);
				view.Editor.Reload();
				var port = (System.Windows.Forms.NumericUpDown)((IDeviceEditorFrame2)view).BaseDeviceEditors.Single().Pages[0].Control.Controls.Find("TcpPortNmeric", true).Single();
				foreach (string typed in new[] { "5", "50", "500", "5000" })
					port.Controls.OfType<System.Windows.Forms.TextBox>().Single().Text = typed;
				view.Editor.Save(true);
				Assert.Equal(5000m, port.Value);
				Assert.Equal("5000", ((IDeviceObject)objectMgr.GetObjectToRead(handle, ied).Object).Connectors.Cast<IConnector>().Single().HostParameterSet.GetParameter(3).Value);
			}
			finally
			{
				foreach (IDeviceDescription description in repository.GetAllDevices().Cast<IDeviceDescription>().ToList())
					repository.RemoveDevice(description.DeviceIdentification, repository.Sources[0], false);
				foreach (IProject project in ((HostProjects)ScriptHost.HostEngine.Projects).Projects.Where(p => p.Handle == handle).ToArray())
					project.Close();
			}
		}

		// "Import SCL" of a file whose IED another IED of the client is named after is refused: the IED keeps its name.
		[Fact]
		public void ImportSclCommand_RefusesAnIedThatAnotherIedOfTheClientIsNamedAfter()
		{
			RunCommand("Import scl file command", "c = p.find('Client', True)[0]\nc.add('IED1', DeviceID(43512, '160E 1851', '1.0'), None)\nc.add('Ied', DeviceID(43512, '160E 1851', '1.0'), None)\nied = p.find('Ied', True)[0].guid\n", "ied", false,
				(handle, scope, tree) => Assert.Equal("Ied", ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetMetaObjectStub(handle, scope.GetVariable<Guid>("ied")).Name));
		}

		// "Import SCL" of an XML file that is no SCL shows an error instead of throwing: the IED keeps its name.
		[Fact]
		public void ImportSclCommand_OfAnXmlThatIsNoScl_LeavesTheIedAsItWas()
		{
			RunCommand("Import scl file command", "p.find('Client', True)[0].add('Ied', DeviceID(43512, '160E 1851', '1.0'), None)\nied = p.find('Ied', True)[0].guid\n", "ied", false,
				(handle, scope, tree) => Assert.Equal("Ied", ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetMetaObjectStub(handle, scope.GetVariable<Guid>("ied")).Name), "<x/>");
		}
	}
}
