/*
 * Checks that a device adapter saves at once through the object manager when no editor is open,
 * and leaves the save to an editor that is open for the device. A handler on ObjectModified counts
 * only this device's saves, so the count shows which save modes reached the object manager and
 * which ones only changed the device.
 */
using System;
using CodeBase.Objects;
using CodeObject;
using DeviceBinding;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace Product.Tests
{
	public class DeviceBindingContractTests
	{
		[Fact]
		public void SaveModes_UnderTheirOtherNames_SaveThroughTheObjectManagerOrLeaveItToTheOpenEditor()
		{
			TestDevice017 device = DeviceBindingTests.Device();
			Guid guid = device.AddTo(1601);
			IDeviceAdapter adapter = DeviceBindingTests.Adapter();
			var binding = (SpeedBinding017)System.Linq.Enumerable.Single(adapter.LoadDevices(Stubber.ToStub(1601, guid)));
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			int saved = 0;
			// Only modifications of this device's guid raise the count. Objects that the host
			// stores in the meantime leave it unchanged, so each Assert.Equal below counts exactly
			// the saves that SaveDevice passed on.
			ObjectModifiedEventHandler onModified = (sender, e) => saved += e.ObjectGuid == guid ? 1 : 0;
			var editors = (HostEditorManager)ComponentManager.Singleton.GetSystemInstance<IEngine>().EditorManager;
			var editor = new DeviceEditor(1601, guid);
			objectMgr.ObjectModified += onModified;
			try
			{
				// Normal is UseObjectManager: without an open editor the device is stored at once.
				binding.Speed = 1;
				adapter.SaveDevice(binding, SaveMode.Normal);
				Assert.Equal(1, saved);

				// OpenInvalid writes into the open editor and leaves the saving to it; SaveInvalid saves it.
				editors.AddEditor(editor);
				// The editor is registered before this change. Until it is closed, saves of this
				// device find an open editor for it.
				binding.Speed = 2;
				adapter.SaveDevice(binding, SaveMode.OpenInvalid);
				Assert.Equal(1, saved);
				// The new value is already in the device object, although no ObjectModified was
				// raised. So OpenInvalid changed the object in place and stored nothing.
				Assert.Equal("2", device.Parameters[100].Value);
				adapter.SaveDevice(binding, SaveMode.SaveInvalid);
				Assert.Equal(2, saved);
			}
			finally
			{
				// Unhooking the handler and closing the editor in finally keeps both out of later
				// tests. Those tests reach the same host instances through
				// ComponentManager.Singleton.
				objectMgr.ObjectModified -= onModified;
				editors.CloseEditor(editor);
			}
		}
	}
}
