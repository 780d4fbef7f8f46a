/*
 * Tests the redundancy components. The editor factory opens a frame with three pages for the
 * redundancy object, and the batch commands check their category and arguments. The service
 * handler's written tags and its async completion are checked against devices whose members are
 * delegates given to Fake. Through RedundancyProgram.Run scripts from the program's start, it
 * checks the settings page's tabs, the state page's read of a logged-in controller and the path
 * command for the second controller. The last test logs a controller in through commands and reads
 * its redundancy state until logout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Redundancy;
using Product.Tests.Redundancy;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// Classes in the Redundancy collection never run in parallel with each other, so their shared
	/// host state is not touched by two tests at once.
	/// </summary>
	[Collection("Redundancy")]
	public class RedundancyEditorTests
	{
		[Fact]
		public void EditorFactory_OpensTheEditorWithItsPagesForTheRedundancyObject()
		{
			RedundancyTestProject project = new RedundancyTestProject();
			Guid hiddenDevice = Guid.NewGuid();
			project.ObjectMgr.AddObject(project.Handle, Guid.Empty, hiddenDevice, new TestObject(), "RedundancyDevice", -1);
			// The added object becomes the redundancy object's device, which the editor's pages
			// refer to.
			project.Read().DeviceObjectGuid = hiddenDevice;
			IModelessEditorViewFactory factory = ComponentManager.Singleton.CreateInstance<IModelessEditorViewFactory>(new Guid("{BA55C376-CB63-45ed-A3D9-BCDBDF20277F}"));
			Assert.True(factory.AcceptsObjectType(typeof(IRedundancyObject5), null));
			// Passing a type array instead of null makes AcceptsObjectType return false.
			Assert.False(factory.AcceptsObjectType(typeof(IRedundancyObject5), new[] { typeof(IObject) }));

			IEditorView view = factory.Create();
			IEditor editor = view.Editor;
			// SetObject and then Reload fill the frame before its pages are read.
			editor.SetObject(project.Handle, project.Redundancy);
			editor.Reload();
			try
			{
				// The pages come in the order State, Settings, Register Areas, and the frame hands
				// back the very object that Read returns.
				string[] pages = ((IRedundancyEditorFrame)view).Pages.Select(page => page.PageName).ToArray();
				Assert.Equal(new[] { "State", "Settings", "Register Areas" }, pages);
				Assert.Same(project.Read(), ((IRedundancyEditorFrame)view).GetRedundancyObject());
			}
			finally
			{
				((Control)view).Dispose();
			}
		}

		[Fact]
		public void Commands_BelongToTheRedundancyCategoryAndCheckTheirBatchArguments()
		{
			ICommand command = ComponentManager.Singleton.CreateInstance<IStandardCommand2>(new Guid("{60075872-EAAF-4A8A-81EA-FD6B07C92F3D}"));
			Assert.Equal("Redundancy", ComponentManager.Singleton.CreateInstance<ICommandCategory>(command.Category).Text);
			Assert.Equal(new[] { "redundancy", "readsettings" }, command.BatchCommand);
			// readsettings takes exactly one argument; both none and two are refused before any
			// project is looked at.
			Assert.Throws<BatchTooFewArgumentsException>(() => command.ExecuteBatch(new string[0]));
			Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "a", "b" }));
			ICommand setActivePath = ComponentManager.Singleton.CreateInstance<IStandardCommand2>(new Guid("{A128FAA3-7FD6-4DE9-AB26-E034FF8474B9}"));
			// The path command expects two arguments, and its message ends with that count.
			Assert.EndsWith("expects 2.", Assert.Throws<BatchTooFewArgumentsException>(() => setActivePath.ExecuteBatch(new[] { "a" })).Message);

			HostProjects projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			try
			{
				projects.PrimaryProject = new HostProject { Handle = 9501 };
				// With a primary project that holds no redundancy object the command is disabled,
				// and an argument that is not a GUID raises the wrong-type error.
				Assert.False(command.Enabled);
				Assert.Throws<BatchWrongArgumentTypeException>(() => command.ExecuteBatch(new[] { "no guid" }));
			}
			finally
			{
				projects.PrimaryProject = old;
			}
		}

		/// <summary>
		/// Writing settings to PLC 2 gives each controller its own address under the PLC 1 tag, in
		/// the link settings tags that the connection settings provider adds to the service.
		/// </summary>
		[Fact]
		public void ServiceHandler_WritesTheLinkSettingsTagsOfTheConnectionSettingsProvider()
		{
			List<object> log = new List<object>();
			// Every data tag id and every written value go into log in call order, so the assert
			// can read the sequence that follows the settings complex tag.
			Func<object[], object> addDataTag = args => { log.Add(args[0]); return Fake<IDataNodeWriter>.Of("Write", (Func<object[], object>)(values => { log.Add(values[0]); return null; })); };
			ITaggedServiceWriter writer = Fake<ITaggedServiceWriter>.Of("AddDataTag", addDataTag,
				"AddComplexTag", (Func<object[], object>)(args => { log.Add("complex " + args[0]); return Fake<IComplexNodeWriter>.Of("AddDataTag", addDataTag); }));
			// The device hands out the writer, completes every service at once and answers with an
			// empty reply.
			IOnlineDevice device = Fake<IOnlineDevice>.Of("CreateService", writer,
				"BeginExecuteService", (Func<IServiceWriter, AsyncCallback, object, IAsyncResult>)((w, callback, state) => Fake<IAsyncResult>.Of("AsyncState", state, "CompletedSynchronously", true)),
				"EndExecuteService", Fake<IServiceReader>.Of("GetEnumerator", (Func<object[], object>)(args => new IServiceTagReader[0].GetEnumerator())));
			IRedundancySettings settings = ComponentManager.Singleton.CreateInstance<IRedundancySettings>(new Guid("{5CD2E929-F4BB-4fa9-9BFC-EE91103AD3A0}"));
			settings.IpAddressPlc1FirstLink = "192.168.1.1";
			settings.IpAddressPlc2FirstLink = "192.168.1.2";
			IRedundancyOnlineManager manager = ComponentManager.Singleton.GetSystemInstance<IRedundancyOnlineManager>();

			manager.CreateRedundancyServiceHandler(device).BeginWriteSettings(null, null, settings, "Application", 0, false);

			// The settings complex tag must have been added; the entries after it are the ones
			// checked.
			int nComplex = log.IndexOf("complex " + RedundancyServiceContractTests.Id("APChannelIDs", "RedundancySettingsComplex"));
			Assert.True(nComplex >= 0);
			// Byte entries are skipped; the next four are tag id, value, tag id, value, with the
			// addresses crossed: PLC 1's first-link tag gets the address set for PLC 2, and PLC
			// 2's tag gets PLC 1's.
			Assert.Equal(new object[] { (int)RedundancyServiceContractTests.Id("Tag", "IpAdrPlc1FirstLink"), "192.168.1.2", (int)RedundancyServiceContractTests.Id("Tag", "IpAdrPlc2FirstLink"), "192.168.1.1" },
				log.Skip(nComplex + 1).Where(entry => !(entry is byte)).Take(4).ToArray());
		}

		/// <summary>
		/// A read that the device completes at once is flagged as completed synchronously: the caller reads the settings
		/// from the returned result, and its callback is not called inside Begin.
		/// </summary>
		[Fact]
		public void ServiceHandler_ReadCompletedAtOnceIsFlaggedSynchronousAndReadByTheCaller()
		{
			IRedundancyServiceHandler3 handler = RedundancyServiceContractTests.Handler();
			int nCallbacks = 0;

			// The callback would end the read itself; it must not run, because the read finished
			// inside Begin.
			IAsyncResult result = handler.BeginReadSettings(ar => { nCallbacks++; handler.EndReadSettings(ar); }, null);

			Assert.True(result.CompletedSynchronously);
			Assert.Equal(0, nCallbacks);
			// The caller ends the read with the returned result and gets settings back.
			Assert.NotNull(handler.EndReadSettings(result));
		}

		/// <summary>
		/// A write that the controller confirms later calls the caller's callback once.
		/// </summary>
		[Fact]
		public void ServiceHandler_WriteConfirmedLaterCallsTheCallbackOnce()
		{
			AsyncCallback reply = null;
			IAsyncResult pending = null;
			// The device's only reply holds a ChannelRedOk tag.
			IServiceTagReader[] replies = { RedundancyServiceContractTests.Reply("ZallanexOptions", "VendorId", RedundancyServiceContractTests.Tag("APChannelIDs", "ChannelRedOk", null)) };
			Func<object[], object> addDataTag = args => Fake<IDataNodeWriter>.Of();
			IOnlineDevice device = Fake<IOnlineDevice>.Of("CreateService", Fake<ITaggedServiceWriter>.Of("AddDataTag", addDataTag, "AddComplexTag", (Func<object[], object>)(args => Fake<IComplexNodeWriter>.Of("AddDataTag", addDataTag))),
				"BeginExecuteService", (Func<object[], object>)(args => { reply = (AsyncCallback)args[1]; return pending = Fake<IAsyncResult>.Of("AsyncState", args[2], "CompletedSynchronously", false); }),
				"EndExecuteService", Fake<IServiceReader>.Of("GetEnumerator", (Func<object[], object>)(args => replies.GetEnumerator())));
			IRedundancySettings settings = ComponentManager.Singleton.CreateInstance<IRedundancySettings>(new Guid("{5CD2E929-F4BB-4fa9-9BFC-EE91103AD3A0}"));
			IRedundancyServiceHandler handler = ComponentManager.Singleton.GetSystemInstance<IRedundancyOnlineManager>().CreateRedundancyServiceHandler(device);
			int nCallbacks = 0;

			IAsyncResult result = handler.BeginWriteSettings(ar => nCallbacks++, null, settings, "Application", 0, false);
			// Calling the saved callback plays the controller's later confirmation; the handler's
			// own callback must then run exactly once.
			reply(pending);

			Assert.Equal(1, nCallbacks);
			// EndWriteSettings returns true for the confirmed write.
			Assert.True(handler.EndWriteSettings(result));
		}

		/// <summary>
		/// From the program's start: beside the IP settings tab, the settings page shows no Ethernet (MAC address) tabs.
		/// </summary>
		[Fact]
		public void SettingsPage_FromTheProgramsStart_HidesTheEthernetTabsBesideTheIpTab()
		{
			string[] output = RedundancyProgram.Run("",
				"settings = [page for page in editor().Pages if page.PageName == 'Settings'][0]",
				"out.write(str([tab.Text for tab in field(settings, '_tabControl').TabPages]))");

			// Only the IP tab and the system settings tab are there, and no Ethernet tab.
			Assert.Equal(new[] { "['IP Settings', 'Redundancy System Settings']" }, output);
		}

		/// <summary>
		/// From the program's start: with the application logged in, the state page (its refresh switched on) shows the state
		/// that the controller answers, which comes after the read was started.
		/// </summary>
		[Fact]
		public void StatePage_FromTheProgramsStart_ShowsTheStateOfTheLoggedInController()
		{
			string[] output = RedundancyProgram.Run("",
				"system.commands['online', 'multipledownload'].execute('PLC.Application', 'stay-logged-in')",
				"state = [page for page in editor().Pages if page.PageName == 'State'][0]",
				"field(state, '_refreshButton').PerformClick()",
				"pump(3)",
				"out.write(field(state, '_lbRedundancyStatePlc1').Text)");

			Assert.Equal(new[] { "State: Active" }, output);
		}

		/// <summary>
		/// From the program's start: the batch command sets the path of PLC 2 (the redundancy object's device) to the controller
		/// of that name behind a gateway, whose identification the controller tells.
		/// </summary>
		[Fact]
		public void SetActivePathPlc2_FromTheProgramsStart_SetsTheGatewayAndNodeOfTheSecondController()
		{
			string[] output = RedundancyProgram.Run("",
				"gateway = online.gateways.add_new_gateway('GW095', {})",
				"plc2 = om.GetObjectToRead(p.handle, ro).Object.DeviceObjectGuid",
				"system.commands['redundancy', 'setactivepathplc2'].execute(str(ro), 'GW095', om.GetMetaObjectStub(p.handle, plc2).Name)",
				"settings = om.GetObjectToRead(p.handle, plc2).Object.CommunicationSettings",
				"out.write('%s %s' % (settings.Gateway == gateway.guid, settings.Name == om.GetMetaObjectStub(p.handle, plc2).Name))");

			Assert.Equal(new[] { "True True" }, output);
		}

		/// <summary>
		/// A bare HostObject that carries the application interface, so the object added below the
		/// PLC counts as an application.
		/// </summary>
		private class Application095 : HostObject, PELTELOR.ElreVia.ApplicationObject.IApplicationObject { }

		[Fact]
		public void SwitchActiveToPassive_SwitchesTheLoggedInControllerAndItsStateIsReadBack()
		{
			var objects = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			var commands = (ICommandManager2)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager;
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			Guid plc = objects.AddObject(9595, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.DeviceObject.HostDeviceObject(NextoSetTests.Ident(4096, "PLC-095")), "PLC", -1);
			Guid app = objects.AddObject(9595, plc, Guid.NewGuid(), new Application095(), "App", -1);
			IProject oldProject = projects.PrimaryProject;
			// The project names App as its active application, which the login command below
			// reaches by the path PLC.App.
			projects.PrimaryProject = new HostProject { Handle = 9595, ActiveApplication = app, Owner = projects };
			IOnlineManager online = ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
			try
			{
				// Logs in PLC.App and keeps it logged in; the next command then gets the PLC's
				// GUID as its argument.
				commands.ExecuteCommand(new Guid("{FE09B175-5F71-413a-B5ED-253520184B64}"), "PLC.App", "stay-logged-in");
				commands.ExecuteCommand(new Guid("{F650DC12-DF2F-407A-BCA5-52C2AC549C40}"), plc.ToString());
				var handler = new RedundancyServiceHandler(online.GetOnlineDevice(plc));
				// After those commands the controller reports RS_CYCLE_STANDBY.
				Assert.Equal(RedundancyState.RS_CYCLE_STANDBY, handler.EndReadRedundancyState(handler.BeginReadRedundancyState(null, null)));
				online.GetApplication(app).Logout();
				// After logout the device is no longer connected, and the same read throws.
				Assert.Throws<DeviceNotConnectedException>(() => handler.EndReadRedundancyState(handler.BeginReadRedundancyState(null, null)));
			}
			finally
			{
				// Logout runs again in finally so a failed assert does not leave the application
				// logged in.
				online.GetApplication(app).Logout();
				projects.PrimaryProject = oldProject;
			}
		}
	}
}
