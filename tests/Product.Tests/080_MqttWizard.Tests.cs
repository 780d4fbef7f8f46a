/*
 * Covers the MQTT client wizard end to end. The factory creates a program and checks its batch
 * arguments. Two shared wizard helpers cancel or confirm the configuration dialog. The form keeps
 * the port numeric and ties it to TLS. The internal code generator runs on the form's gathered
 * parameters through reflection. The connection tester is run against a one-client broker on
 * loopback. Every test goes through the global component manager and object manager, so each uses
 * its own number and removes what it added in a finally block.
 */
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
	public class MqttWizardTests
	{
		/// <summary>
		/// Type guid under which the component manager creates the wizard's object factory;
		/// NewFactory casts the result to MqttObjectFactory, so a different registration fails with
		/// an invalid cast.
		/// </summary>
		private static readonly Guid FactoryGuid = new Guid("435D9FC9-25DA-4AFB-937A-3A125D1041D3");

		/// <summary>
		/// Looked up again on every access rather than cached, so it always reflects the current
		/// singleton.
		/// </summary>
		private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		private static MqttObjectFactory NewFactory() => (MqttObjectFactory)ComponentManager.Singleton.CreateInstance<IObjectFactory>(FactoryGuid);

		/// <summary>
		/// Resolves a type by name in the factory's assembly and invokes one of its static methods,
		/// public or not; an unknown type name gives a null-reference failure, and an exception
		/// thrown by the method arrives wrapped in a TargetInvocationException.
		/// </summary>
		private static object CallInternal(string type, string method, params object[] args) =>
			typeof(MqttObjectFactory).Assembly.GetType("MqttWizard." + type).GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);

		[Fact]
		public void Factory_CreatesTheNamedProgramThroughThePouFactoryAndRefusesForeignBatchArguments()
		{
			// Without batch arguments the factory takes the program name from its name control.
			var factory = NewFactory();
			factory.ObjectNameControl.Text = "Telemetry";
			var pou = Assert.IsType<HostPOUObject>(factory.Create());
			// The new program's declaration uses bare "\n" line ends, unlike the generator output
			// checked later, which uses Environment.NewLine.
			Assert.Equal("PROGRAM Telemetry\nVAR\nEND_VAR\n", pou.DeclarationText);
			Assert.Equal(CodeBase.Guids.ObjectGuids.STImplementationObjectFactoryGuid, pou.ImplementationFactoryGuid);
			Assert.Equal("MQTTClient", factory.ObjectBaseName);
			// Four arguments are too few. With five, a random factory guid in the second place is
			// refused outright, while the ST factory guid gets past that check, so the non-numeric
			// "four" in the fifth place raises the wrong-type exception.
			Assert.Throws<BatchTooFewArgumentsException>(() => factory.Create(new string[4]));
			Assert.Throws<BatchExecutionException>(() => factory.Create(new[] { "", Guid.NewGuid().ToString(), "", "", "4" }));
			Assert.Throws<BatchWrongArgumentTypeException>(() => factory.Create(new[] { "", CodeBase.Guids.ObjectGuids.STImplementationObjectFactoryGuid.ToString(), "", "", "four" }));
		}

		[Fact]
		public void Factory_IsOfferedOnlyUnderAnApplicationOfAController()
		{
			// The offering rules are shared with the datalogger wizard, so the shared helper does
			// the work with this factory and its own number.
			DataloggerWizardTests.IsOfferedOnlyUnderAnApplicationOfAController(9080, NewFactory());
		}

		[Fact]
		public void ClosingTheWizardPage_CancellingTheConfigurationDialogRemovesTheCreatedProgram()
		{
			var factory = NewFactory();
			(string[] dialogs, bool kept) = DataloggerWizardTests.CancelWizard<MqttWizardConfigurationPageForm>(9081, factory, factory.WizardPage, "Telemetry");
			Assert.Equal(new[] { "MQTT Client Configuration" }, dialogs);
			Assert.False(kept);
		}

		[Fact]
		public void ConfirmingTheWizard_WritesTheProgramIntoANewPouOfTheBuiltApplicationAndAddsItToTheMainTask()
		{
			var factory = NewFactory();
			(HostPOUObject read, string[] called) = DataloggerWizardTests.ConfirmWizard<MqttWizardConfigurationPageForm>(9083, factory, factory.ObjectNameControl, factory.WizardPage, "Telemetry", form =>
			{
				// Controls are found by name anywhere in the form's control tree; Single fails if
				// the name is missing or appears twice.
				form.Controls.Find("textBoxHostName", true).Single().Text = "broker.local";
				form.Controls.Find("mappingConnected", true).Single().Text = "xOnline";
			});
			Assert.Contains("\tsHostName: STRING := 'broker.local';", read.DeclarationText);
			Assert.Contains("\txOnline: BOOL;", read.DeclarationText);
			// The confirmed program's body is an ST object, so its generated code is read from the
			// ST text document.
			Assert.Contains("xOnline := MQTT_CLIENT.CONNECTED;", ((PELTELOR.ElreVia.STObject.ISTImplementationObject)read.Implementation).TextDocument.Text);
			Assert.Equal(new[] { "Telemetry" }, called);
		}

		[Fact]
		public void ConfigurationForm_KeepsThePortNumericAndSwitchesItWithTls()
		{
			using (var form = new MqttWizardConfigurationPageForm())
			{
				var port = (TextBox)form.Controls.Find("textBoxPort", true).Single();
				var tls = (CheckBox)form.Controls.Find("checkBoxTls", true).Single();
				var test = (Button)form.Controls.Find("buttonTestConnection", true).Single();
				// Non-digits are dropped as they are entered: "18a83" keeps only its digits and
				// becomes "1883".
				port.Text = "18a83";
				Assert.Equal("1883", port.Text);
				// Checking TLS switches the port to 8883 and disables the test-connection button;
				// unchecking it restores 1883 and enables the button again.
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
			// The application knows one variable, which lets the generator tell known variables
			// from ones it must declare; the program is added under it so the generator can read
			// its name from the stub.
			Guid app = DataloggerWizardTests.ApplicationKnowingOneVariable(9082);
			Guid pou = ObjectMgr.AddObject(9082, app, Guid.NewGuid(), new HostPOUObject(), "Telemetry", -1);
			try
			{
				using (var form = new MqttWizardConfigurationPageForm())
				{
					form.Controls.Find("textBoxHostName", true).Single().Text = "broker.local";
					form.Controls.Find("textBoxClientId", true).Single().Text = "plc1";
					form.Controls.Find("mappingConnected", true).Single().Text = "xOnline";
					form.Controls.Find("mappingReceivedMessages", true).Single().Text = "GVL.aReceived";
					var publishers = (DataGridView)form.Controls.Find("dataGridPublishers", true).Single();
					// Publisher columns in order: topic, value variable, QoS, retain flag, enable
					// variable.
					publishers.Rows.Add("plant/level", "rLevel", "MQTT_QOS_1", true, "xSendLevel");
					// Empty QoS and retain cells become LibMQTT.MQTT_QOS_0 and False in the
					// publisher array.
					publishers.Rows.Add("plant/flow", "GVL.rFlow", null, null, null);
					var subscribers = (DataGridView)form.Controls.Find("dataGridSubscribers", true).Single();
					// The subscriber row's fifth cell, "Known", becomes the target of the
					// received-message counter assignment checked at the end.
					subscribers.Rows.Add("plant/cmd", "sCommand", null, null, "Known", null, null);
					// MqttParameters is a non-public instance property; it gathers the form's
					// current field and grid values into the object the generator takes.
					object parameters = typeof(MqttWizardConfigurationPageForm).GetProperty("MqttParameters", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

					// The declaration generator also needs the program's stub, from which it takes
					// the name after PROGRAM.
					string declaration = (string)CallInternal("CodeGenerator", "GeneratePouDeclaration", parameters, ObjectMgr.GetMetaObjectStub(9082, pou));
					string implementation = (string)CallInternal("CodeGenerator", "GeneratePouImplementation", parameters);

					Assert.StartsWith("PROGRAM Telemetry" + Environment.NewLine + "VAR CONSTANT" + Environment.NewLine, declaration);
					// The count constant follows the number of publisher rows, here 2.
					Assert.Contains("\tuiPublishersCount: UINT := 2;", declaration);
					Assert.Contains("\tsHostName: STRING := 'broker.local';", declaration);
					Assert.Contains("\tuiPort: UINT;", declaration);
					Assert.Contains("\teLastWillMessageQoS: LibMQTT.MQTT_QOS := LibMQTT.MQTT_QOS_0;", declaration);
					Assert.Contains("\tENABLE: BOOL := True;", declaration);
					Assert.Contains("\txOnline: BOOL;", declaration);
					Assert.Contains("\t\t(sPublishTopic := 'plant/level', ePublishMessageQoS := LibMQTT.MQTT_QOS_1, bPublishRetain := True)," + Environment.NewLine
						+ "\t\t(sPublishTopic := 'plant/flow', ePublishMessageQoS := LibMQTT.MQTT_QOS_0, bPublishRetain := False)" + Environment.NewLine + "];", declaration);
					// Only unqualified variables missing from the application are declared.
					// rLevel, xSendLevel and sCommand are declared as STRING(255) or BOOL.
					// "Known", GVL.rFlow and GVL.aReceived are not.
					Assert.Contains("\trLevel : STRING(255);" + Environment.NewLine + "\txSendLevel : BOOL;" + Environment.NewLine + "\tsCommand : STRING(255);", declaration);
					Assert.DoesNotContain("Known", declaration);
					Assert.DoesNotContain("rFlow", declaration);
					Assert.DoesNotContain("aReceived", declaration);

					// Publisher array indices start at 1, and a row's enable variable is assigned
					// before its message is converted to a string.
					Assert.Contains("PUBLISHERS[1].bEnablePublish := xSendLevel;" + Environment.NewLine + "PUB_sMessage[1] := ANY_TO_STRING(rLevel);", implementation);
					Assert.Contains("PUB_sMessage[2] := ANY_TO_STRING(GVL.rFlow);", implementation);
					Assert.Contains("  IF PUBLISH_STATUS[i] = TRUE THEN", implementation);
					Assert.Contains("  SUBSCRIBERS[i].uiMaxPayloadSize := SIZEOF(SUB_sReceivedMessage[i]);", implementation);
					Assert.Contains("MQTT_CLIENT.sHostName := sHostName;", implementation);
					Assert.Contains("xOnline := MQTT_CLIENT.CONNECTED;", implementation);
					// A subscriber's value comes from SUB_sReceivedMessage at the row's index, and
					// the counter variable reads from the mapped received-messages array at that
					// same index.
					Assert.Contains("sCommand := SUB_sReceivedMessage[1];" + Environment.NewLine + "Known := GVL.aReceived[1].udiMessageCounter;", implementation);
				}
			}
			finally
			{
				((HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).PrecompileContexts.Remove(app);
				ObjectMgr.RemoveObject(9082, app);
			}
		}

		[Fact]
		public void ConnectionTester_SucceedsOnlyWhenTheBrokerAcceptsTheClientAndAnswersThePing()
		{
			Func<string, int, bool> test = (host, port) => (bool)CallInternal("ConnectionTester", "TestConnection", host, port);
			// Port 0 lets the system pick a free port; the chosen number is read back from the
			// listener's endpoint.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			try
			{
				// The broker starts waiting before the client connects; return code 0 accepts the
				// CONNECT.
				Task<string> broker = ServeOneClient(listener, 0);
				Assert.True(test("127.0.0.1", port));
				// Result waits until the tester closes its connection, which ends the broker's
				// read loop; the expected trace is CONNECT, a ping, then DISCONNECT.
				Assert.Equal("CONNECT MQTT 4, PINGREQ, DISCONNECT", broker.Result);

				// A nonzero CONNACK return code refuses the session, so the tester reports failure
				// and sends nothing after the CONNECT.
				broker = ServeOneClient(listener, 5);
				Assert.False(test("127.0.0.1", port));
				Assert.Equal("CONNECT MQTT 4", broker.Result);
			}
			finally
			{
				listener.Stop();
			}

			// Once the listener is stopped the connection is refused, and the tester returns false
			// rather than throwing.
			Assert.False(test("127.0.0.1", port));
		}

		/// <summary>
		/// A tiny MQTT 3.1.1 broker for one client: answers CONNECT with the given return code and a
		/// PINGREQ with PINGRESP, and tells which packets it got.
		/// </summary>
		private static async Task<string> ServeOneClient(TcpListener listener, byte returnCode)
		{
			// Serves exactly one accepted client; disposing the client closes the connection once
			// the peer stops sending.
			using (TcpClient client = await listener.AcceptTcpClientAsync())
			{
				NetworkStream stream = client.GetStream();
				var got = new List<string>();
				var header = new byte[2];
				// Each packet starts with a type byte and a length byte; the loop ends as soon as
				// a read yields fewer than two bytes, as at end of stream.
				while (stream.Read(header, 0, 2) == 2)
				{
					// The second header byte is taken as the whole body length.
					var body = new byte[header[1]];
					// A read may return fewer bytes than asked for, so reading repeats until the
					// body is full.
					for (int read = 0; read < body.Length; read += stream.Read(body, read, body.Length - read)) { }
					if (header[0] == 0x10)
					{
						// In a CONNECT body the protocol name sits after its two-byte length
						// prefix, and the protocol level follows it; a 3.1.1 client gives "MQTT"
						// and 4.
						got.Add("CONNECT " + Encoding.ASCII.GetString(body, 2, 4) + " " + body[6]);
						// CONNACK: type byte, body length 2, no session present, then the chosen
						// return code.
						stream.Write(new byte[] { 0x20, 0x02, 0x00, returnCode }, 0, 4);
					}
					else if (header[0] == 0xC0)
					{
						got.Add("PINGREQ");
						// A PINGREQ is answered with an empty PINGRESP.
						stream.Write(new byte[] { 0xD0, 0x00 }, 0, 2);
					}
					else
					{
						// Any other packet is only recorded, by name for DISCONNECT and by type
						// byte otherwise.
						got.Add(header[0] == 0xE0 ? "DISCONNECT" : "packet " + header[0]);
					}
				}
				// The packet names are joined in the order they arrived.
				return string.Join(", ", got);
			}
		}
	}
}
