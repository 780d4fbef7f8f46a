/*
 * Checks that the engine's OEM customization hands out a page-appearance callback under the
 * DeviceEditor section only, and that this callback lets subscribers of the customization
 * service's page-appearance event hide a device page. A machine-wide registry value under the
 * configured company and product overrides every subscriber and forces the page to show.
 */
using System;
using Microsoft.Win32;
using OEMCustomizations;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// Tests in one xUnit collection run one after another, so tests that change
	/// ConfigurationOptions cannot race each other.
	/// </summary>
	[Collection("ConfigurationOptions")]
	public class OEMCustomizationsTests
	{
		[Fact]
		public void Provider_HandsTheAppearanceCallbackToTheDeviceEditorOnly()
		{
			IOEMCustomization oem = SystemInstances.Engine.OEMCustomization;
			// Only this section and name pair is known: an unknown name gives false and an unknown
			// section gives null.
			Assert.True(oem.HasValue("DeviceEditor", "AppearanceCallback"));
			Assert.IsType<EditorPageAppearanceCallback>(oem.GetValue("DeviceEditor", "AppearanceCallback"));
			Assert.False(oem.HasValue("DeviceEditor", "Other"));
			Assert.Null(oem.GetValue("Other", "AppearanceCallback"));
		}

		[Fact]
		public void Service_LetsSubscribersHideAPageUnlessAllPagesAreShown()
		{
			// The test expects the registry path in subKey to follow these two names.
			Utility.ConfigurationOptions.CompanyName = "T089Company";
			Utility.ConfigurationOptions.ProductName = "T089Product";
			const string subKey = @"SOFTWARE\T089Company\T089Product\Configuration";
			var callback = (EditorPageAppearanceCallback)SystemInstances.Engine.OEMCustomization.GetValue("DeviceEditor", "AppearanceCallback");
			var service = ComponentManager.Singleton.GetSystemInstance<IOEMCustomizationService>();
			Guid device = Guid.NewGuid();
			// A handle no project of the run gets (projects are numbered from 1), so the bare device is seen by no later project.
			SystemInstances.ObjectMgr.AddObject(8901, Guid.Empty, device, null, "Device", -1);
			object sender = null;
			EventHandler<PageAppearanceArgs> hide = (s, e) => { sender = s; e.Visible = false; };

			bool show = true;
			// With no subscriber, the callback leaves show at true.
			callback(8901, device, null, null, ref show);
			Assert.True(show);

			service.PageAppearenceEvent += hide;
			try
			{
				callback(8901, device, null, null, ref show);
				Assert.False(show);
				// The handler receives the device's object stub as sender, not the service.
				Assert.Equal(device, ((IMetaObjectStub)sender).ObjectGuid);

				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(subKey))
					key.SetValue("ShowAllDeviceAppearances", 1, RegistryValueKind.DWord);
				// The handler still sets Visible to false, yet the registry value makes show come
				// back true.
				callback(8901, device, null, null, ref show);
				Assert.True(show);
			}
			finally
			{
				service.PageAppearenceEvent -= hide;
				// The whole company key is removed, and a missing key does not throw, so later
				// runs start clean.
				Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\T089Company", false);
			}
		}
	}
}
