using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using MqttWizard;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.POUObject;
using Xunit;

namespace Product.Tests
{
	public class MqttWizardApplication : HostObject, PELTELOR.ElreVia.ApplicationObject.IApplicationObject { }

	public class MqttWizardTests
	{
		private static readonly Guid FactoryGuid = new Guid("435D9FC9-25DA-4AFB-937A-3A125D1041D3");

		private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		private static MqttObjectFactory NewFactory() => (MqttObjectFactory)ComponentManager.Singleton.CreateInstance<IObjectFactory>(FactoryGuid);

		private static object CallInternal(string type, string method, params object[] args) =>
			typeof(MqttObjectFactory).Assembly.GetType("MqttWizard." + type).GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);

		[Fact]
		public void Factory_CreatesTheNamedProgramThroughThePouFactoryAndRefusesForeignBatchArguments()
		{
			var factory = NewFactory();
			factory.ObjectNameControl.Text = "Telemetry";
			var pou = Assert.IsType<HostPOUObject>(factory.Create());
			Assert.Equal("PROGRAM Telemetry\nVAR\nEND_VAR\n", pou.DeclarationText);
			Assert.Equal(CodeBase.Guids.ObjectGuids.STImplementationObjectFactoryGuid, pou.ImplementationFactoryGuid);
			Assert.Equal("MQTTClient", factory.ObjectBaseName);
			Assert.Throws<BatchTooFewArgumentsException>(() => factory.Create(new string[4]));
			Assert.Throws<BatchExecutionException>(() => factory.Create(new[] { "", Guid.NewGuid().ToString(), "", "", "4" }));
			Assert.Throws<BatchWrongArgumentTypeException>(() => factory.Create(new[] { "", CodeBase.Guids.ObjectGuids.STImplementationObjectFactoryGuid.ToString(), "", "", "four" }));
		}

		[Fact]
		public void Factory_IsOfferedOnlyUnderAnApplicationOfAController()
		{
			const int handle = 9080;
			Guid plc = NextoVickieTests.AddDevice(handle, Guid.Empty, 4096, "PLC-086");
			Guid app = ObjectMgr.AddObject(handle, plc, Guid.NewGuid(), new MqttWizardApplication(), "Application", -1);
			Guid other = NextoVickieTests.AddDevice(handle, Guid.Empty, 4096, "PLC-OTHER");
			Guid otherApp = ObjectMgr.AddObject(handle, other, Guid.NewGuid(), new MqttWizardApplication(), "Application", -1);
			try
			{
				var factory = NewFactory();
				Assert.True(factory.AcceptsParentObject(ObjectMgr.GetObjectToRead(handle, app).Object));
				Assert.False(factory.AcceptsParentObject(ObjectMgr.GetObjectToRead(handle, otherApp).Object));
				Assert.False(factory.AcceptsParentObject(ObjectMgr.GetObjectToRead(handle, plc).Object));
			}
			finally
			{
				ObjectMgr.RemoveObject(handle, plc);
				ObjectMgr.RemoveObject(handle, other);
			}
		}

		[Fact]
		public void ClosingTheWizardPage_CancellingTheConfigurationDialogRemovesTheCreatedProgram()
		{
			var factory = NewFactory();
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			Guid pou = ObjectMgr.AddObject(9081, Guid.Empty, Guid.NewGuid(), new HostPOUObject(), "Telemetry", -1);
			var dialogs = new List<string>();
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				foreach (Form form in Application.OpenForms.OfType<MqttWizardConfigurationPageForm>().ToArray())
				{
					dialogs.Add(form.Text);
					form.DialogResult = DialogResult.Cancel;
				}
			};
			try
			{
				projects.PrimaryProject = new HostProject { Handle = 9081 };
				factory.ObjectCreated(9081, pou);
				factory.WizardPage.CreateControl();
				timer.Start();
				factory.WizardPage.Dispose();
			}
			finally
			{
				timer.Dispose();
				projects.PrimaryProject = old;
			}
			Assert.Equal(new[] { "MQTT Client Configuration" }, dialogs);
			Assert.False(ObjectMgr.ExistsObject(9081, pou));
		}

		[Fact]
		public void ConfirmingTheWizard_WritesTheProgramIntoANewPouOfTheBuiltApplicationAndAddsItToTheMainTask()
		{
			const int handle = 9083;
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			var cpu = repository.ImportDevice(new MemoryStream(Encoding.UTF8.GetBytes("<DeviceDescription><Device><DeviceIdentification><Type>4096</Type>"
				+ "<Id>9083 0001</Id><Version>1.0.0.0</Version></DeviceIdentification><DeviceInfo><Name>CPU</Name></DeviceInfo></Device></DeviceDescription>")), repository.Sources[0], "", false);
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				foreach (Form form in Application.OpenForms.OfType<MqttWizardConfigurationPageForm>().ToArray())
				{
					form.Controls.Find("textBoxHostName", true).Single().Text = "broker.local";
					form.Controls.Find("mappingConnected", true).Single().Text = "xOnline";
					form.DialogResult = DialogResult.OK;
				}
			};
			try
			{
				projects.PrimaryProject = new HostProject { Handle = handle };
				var addDevice = (CdsObjectsHelper.Devices.Services.IAddNewDeviceToProject)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(CdsObjectsHelper.Devices.Services.IAddNewDeviceToProject)).First());
				IMetaObjectStub plc = CodeObject.Stubber.ToStub(handle, addDevice.Execute(new CodeObject.ObjectRef(handle, Guid.Empty), null, 4096, "9083 0001").ObjectGuid);
				IMetaObjectStub app = CodeObject.MetaObjectStubExtension.GetChild<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>(CodeObject.MetaObjectStubExtension.GetChild<PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject>(plc));
				Func<Guid, IObject> create = guid => ComponentManager.Singleton.CreateInstance<IObjectFactory>(guid).Create();
				Guid taskConfig = ObjectMgr.AddObject(handle, app.ObjectGuid, Guid.NewGuid(), create(CodeBase.Guids.ObjectGuids.TaskConfigurationFactoryGuid), "Task Configuration", -1);
				Guid task = ObjectMgr.AddObject(handle, taskConfig, Guid.NewGuid(), create(CodeBase.Guids.ObjectGuids.TaskObjectFactoryGuid), "MainTask", -1);
				Assert.True(((HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).Build(handle, app.ObjectGuid));

				var factory = NewFactory();
				factory.ObjectNameControl.Text = "Telemetry";
				Guid pou = ObjectMgr.AddObject(handle, app.ObjectGuid, Guid.NewGuid(), factory.Create(), "Telemetry", -1);
				factory.ObjectCreated(handle, pou);
				factory.WizardPage.CreateControl();
				timer.Start();
				factory.WizardPage.Dispose();

				var read = (HostPOUObject)ObjectMgr.GetObjectToRead(handle, pou).Object;
				Assert.Contains("\tsHostName: STRING := 'broker.local';", read.DeclarationText);
				Assert.Contains("\txOnline: BOOL;", read.DeclarationText);
				Assert.Contains("xOnline := MQTT_CLIENT.CONNECTED;", ((PELTELOR.ElreVia.STObject.ISTImplementationObject)read.Implementation).TextDocument.Text);
				Assert.Equal(new[] { "Telemetry" }, ((PELTELOR.ElreVia.TaskConfig.ITaskObject)ObjectMgr.GetObjectToRead(handle, task).Object).POUs.Select(called => called.Name));
			}
			finally
			{
				timer.Dispose();
				projects.PrimaryProject = old;
				repository.RemoveDevice(cpu, repository.Sources[0], false);
			}
		}

		[Fact]
		public void ConfigurationForm_KeepsThePortNumericAndSwitchesItWithTls()
		{
			using (var form = new MqttWizardConfigurationPageForm())
			{
				var port = (TextBox)form.Controls.Find("textBoxPort", true).Single();
				var tls = (CheckBox)form.Controls.Find("checkBoxTls", true).Single();
				var test = (Button)form.Controls.Find("buttonTestConnection", true).Single();
				port.Text = "18a83";
				Assert.Equal("1883", port.Text);
				tls.Checked = true;
				Assert.Equal("8883", port.Text);
				Assert.False(test.Enabled);
				tls.Checked = false;
				Assert.Equal("1883", port.Text);
				Assert.True(test.Enabled);
			}
		}

		[Fact]
		public void CodeGenerator_WritesTheEnteredBrokerPublishersAndSubscribersIntoTheProgram()
		{
			Guid app = ObjectMgr.AddObject(9082, Guid.Empty, Guid.NewGuid(), new MqttWizardApplication(), "Application", -1);
			Guid pou = ObjectMgr.AddObject(9082, app, Guid.NewGuid(), new HostPOUObject(), "Telemetry", -1);
			var languageModel = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			// The application knows one variable, Known; every other name is new to it.
			languageModel.PrecompileContexts[app] = LmObject.Of<IPreCompileContext>(new Dictionary<string, object>
			{
				["GetIdentifierInfo"] = (Func<Guid, string, IIdentifierInfo[]>)((guid, name) => name == "Known"
					? new[] { LmObject.Of<IIdentifierInfo>(new Dictionary<string, object> { ["Variable"] = LmObject.Of<IVariable>(new Dictionary<string, object>()) }) }
					: new IIdentifierInfo[0]),
			});
			try
			{
				using (var form = new MqttWizardConfigurationPageForm())
				{
					form.Controls.Find("textBoxHostName", true).Single().Text = "broker.local";
					form.Controls.Find("textBoxClientId", true).Single().Text = "plc1";
					form.Controls.Find("mappingConnected", true).Single().Text = "xOnline";
					form.Controls.Find("mappingReceivedMessages", true).Single().Text = "GVL.aReceived";
					var publishers = (DataGridView)form.Controls.Find("dataGridPublishers", true).Single();
					publishers.Rows.Add("plant/level", "rLevel", "MQTT_QOS_1", true, "xSendLevel");
					publishers.Rows.Add("plant/flow", "GVL.rFlow", null, null, null);
					var subscribers = (DataGridView)form.Controls.Find("dataGridSubscribers", true).Single();
					subscribers.Rows.Add("plant/cmd", "sCommand", null, null, "Known", null, null);
					object parameters = typeof(MqttWizardConfigurationPageForm).GetProperty("MqttParameters", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

					string declaration = (string)CallInternal("CodeGenerator", "GeneratePouDeclaration", parameters, ObjectMgr.GetMetaObjectStub(9082, pou));
					string implementation = (string)CallInternal("CodeGenerator", "GeneratePouImplementation", parameters);

					Assert.StartsWith("PROGRAM Telemetry" + Environment.NewLine + "VAR CONSTANT" + Environment.NewLine, declaration);
					Assert.Contains("\tuiPublishersCount: UINT := 2;", declaration);
					Assert.Contains("\tsHostName: STRING := 'broker.local';", declaration);
					Assert.Contains("\tuiPort: UINT;", declaration);
					Assert.Contains("\teLastWillMessageQoS: LibMQTT.MQTT_QOS := LibMQTT.MQTT_QOS_0;", declaration);
					Assert.Contains("\tENABLE: BOOL := True;", declaration);
					Assert.Contains("\txOnline: BOOL;", declaration);
					Assert.Contains("\t\t(sPublishTopic := 'plant/level', ePublishMessageQoS := LibMQTT.MQTT_QOS_1, bPublishRetain := True)," + Environment.NewLine
						+ "\t\t(sPublishTopic := 'plant/flow', ePublishMessageQoS := LibMQTT.MQTT_QOS_0, bPublishRetain := False)" + Environment.NewLine + "];", declaration);
					Assert.Contains("\trLevel : STRING(255);" + Environment.NewLine + "\txSendLevel : BOOL;" + Environment.NewLine + "\tsCommand : STRING(255);", declaration);
					Assert.DoesNotContain("Known", declaration);
					Assert.DoesNotContain("rFlow", declaration);
					Assert.DoesNotContain("aReceived", declaration);

					Assert.Contains("PUBLISHERS[1].bEnablePublish := xSendLevel;" + Environment.NewLine + "PUB_sMessage[1] := ANY_TO_STRING(rLevel);", implementation);
					Assert.Contains("PUB_sMessage[2] := ANY_TO_STRING(GVL.rFlow);", implementation);
					Assert.Contains("  IF PUBLISH_STATUS[i] = TRUE THEN", implementation);
					Assert.Contains("  SUBSCRIBERS[i].uiMaxPayloadSize := SIZEOF(SUB_sReceivedMessage[i]);", implementation);
					Assert.Contains("MQTT_CLIENT.sHostName := sHostName;", implementation);
					Assert.Contains("xOnline := MQTT_CLIENT.CONNECTED;", implementation);
					Assert.Contains("sCommand := SUB_sReceivedMessage[1];" + Environment.NewLine + "Known := GVL.aReceived[1].udiMessageCounter;", implementation);
				}
			}
			finally
			{
				languageModel.PrecompileContexts.Remove(app);
				ObjectMgr.RemoveObject(9082, app);
			}
		}

		[Fact]
		public void ConnectionTester_SucceedsOnlyWhenTheBrokerAcceptsTheClientAndAnswersThePing()
		{
			Func<string, int, bool> test = (host, port) => (bool)CallInternal("ConnectionTester", "TestConnection", host, port);
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			try
			{
				Task<string> broker = ServeOneClient(listener, 0);
				Assert.True(test("127.0.0.1", port));
				Assert.Equal("CONNECT MQTT 4, PINGREQ, DISCONNECT", broker.Result);

				broker = ServeOneClient(listener, 5);
				Assert.False(test("127.0.0.1", port));
				Assert.Equal("CONNECT MQTT 4", broker.Result);
			}
			finally
			{
				listener.Stop();
			}

			Assert.False(test("127.0.0.1", port));
		}

		/// <summary>
		/// A tiny MQTT 3.1.1 broker for one client: answers CONNECT with the given return code and a
		/// PINGREQ with PINGRESP, and tells which packets it got.
		/// </summary>
		private static async Task<string> ServeOneClient(TcpListener listener, byte returnCode)
		{
			using (TcpClient client = await listener.AcceptTcpClientAsync())
			{
				NetworkStream stream = client.GetStream();
				var got = new List<string>();
				var header = new byte[2];
				while (stream.Read(header, 0, 2) == 2)
				{
					var body = new byte[header[1]];
					for (int read = 0; read < body.Length; read += stream.Read(body, read, body.Length - read)) { }
					if (header[0] == 0x10)
					{
						got.Add("CONNECT " + Encoding.ASCII.GetString(body, 2, 4) + " " + body[6]);
						stream.Write(new byte[] { 0x20, 0x02, 0x00, returnCode }, 0, 4);
					}
					else if (header[0] == 0xC0)
					{
						got.Add("PINGREQ");
						stream.Write(new byte[] { 0xD0, 0x00 }, 0, 2);
					}
					else
					{
						got.Add(header[0] == 0xE0 ? "DISCONNECT" : "packet " + header[0]);
					}
				}
				return string.Join(", ", got);
			}
		}
	}
}
