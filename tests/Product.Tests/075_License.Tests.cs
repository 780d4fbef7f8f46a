/*
 * Tests the license command, the stored "already tried" flag and the occurrence registry kept in a
 * project's auxiliary file. The engine, frame, primary project and option values are shared
 * through the component manager, so each test that changes them restores them in finally. The
 * dialog test drives a modal form from a WinForms timer, whose ticks still arrive while the
 * dialog's message loop runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DependencyInjection;
using Key;
using License;
using License.OccurrenceRegistry;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using Xunit;

namespace Product.Tests
{
	public class LicenseTests
	{
		static readonly Guid LicenseCommandGuid = new Guid("{c3401edb-5a7a-4917-a557-d6c9db2fee51}");

		static HostEngine Engine => (HostEngine)ComponentManager.Singleton.GetSystemInstance<IEngine>();

		static LicenseInfo Info => (LicenseInfo)ComponentManager.Singleton.GetShared(typeof(LicenseInfo));

		static IOccurrenceRegistryService Service
			=> (IOccurrenceRegistryService)ComponentManager.Singleton.GetSystemInstance<IServiceManager>().ServiceProvider.GetService(typeof(IOccurrenceRegistryService));

		[Fact]
		public void LicenseCommand_RefusesArgumentsAMissingFrameAndAnOpenProject()
		{
			var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(LicenseCommandGuid);
			// The batch command path is "help license".
			Assert.Equal(new[] { "help", "license" }, command.BatchCommand);
			Assert.False(command.IsVisible(true));
			Assert.Equal(16, command.SmallIcon.Width);
			Assert.Throws<ArgumentNullException>(() => command.ExecuteBatch(null));
			Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
			// With no arguments and no frame yet, the command cannot go interactive and throws.
			Assert.Throws<BatchInteractiveException>(() => command.ExecuteBatch(new string[0]));

			var projects = (HostProjects)Engine.Projects;
			var messages = ((HostMessageService)Engine.MessageService).Messages;
			Engine.Frame = new HostFrame();
			projects.PrimaryProject = new HostProject { Handle = 75 };
			try
			{
				// The message count taken first lets the assert pick out the one message this call
				// adds.
				int before = messages.Count;
				command.ExecuteBatch(new string[0]);
				// With a frame and an open project, the command posts a "project is open" message
				// instead of opening the dialog.
				Assert.Contains("project is open", messages.Skip(before).Single().Value);
			}
			finally
			{
				projects.PrimaryProject = null;
				Engine.Frame = null;
			}
		}

		[Fact]
		public void LicenseCommand_DialogRefusesAMalformedKey_AndCancelRecordsTheAttemptButKeepsTheUnlicensedKey()
		{
			ProductInformation.SetProducts("Lite", new[] { new ProductInformation("P-LITE", "Product Lite", "Lite", null) });
			LicenseKey.SetDefaultProduct(ProductInformation.Lite);
			LicenseKey licence = SoftwareInformation.Instance.License;
			Assert.False(licence.IsValid);
			Info.AlreadyTryConfigLicense = false;
			bool keptOpen = false;
			string shownError = null;
			// Polls every 100 ms until the dialog is open, then fills it in and answers it from
			// inside the modal loop.
			var timer = new Timer { Interval = 100 };
			timer.Tick += (sender, e) =>
			{
				Form form = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.GetType().Name == "LicenseForm");
				if (form == null)
					return;
				// The timer is stopped first, so the button clicks below cannot be re-entered by
				// another tick.
				timer.Stop();
				// The boxes are taken in control order: company, serial and key.
				TextBox[] boxes = form.Controls.OfType<TextBox>().ToArray();
				boxes[0].Text = "Company";
				boxes[1].Text = "SN1234";
				boxes[2].Text = "0000-0000-0000-0000-0000";
				((Button)form.AcceptButton).PerformClick();
				// After OK with a rejected key, the form is still open with DialogResult None.
				keptOpen = form.DialogResult == DialogResult.None && form.Visible;
				// The error is read from the last label on the form.
				shownError = form.Controls.OfType<Label>().Last().Text;
				((Button)form.CancelButton).PerformClick();
			};
			Engine.Frame = new HostFrame();
			// The dialog opens only while no project is open.
			var projects = (HostProjects)Engine.Projects;
			IProject oldPrimary = projects.PrimaryProject;
			projects.PrimaryProject = null;
			try
			{
				timer.Start();
				// ExecuteBatch blocks until the timer's Cancel click closes the dialog.
				ComponentManager.Singleton.CreateInstance<IStandardCommand>(LicenseCommandGuid).ExecuteBatch(new string[0]);
				Assert.True(keptOpen);
				Assert.False(string.IsNullOrEmpty(shownError));
				Assert.True(Info.AlreadyTryConfigLicense);
				// Cancel records the attempt but leaves the same unlicensed key object in place.
				Assert.Same(licence, SoftwareInformation.Instance.License);
				Assert.False(SoftwareInformation.Instance.License.IsValid);
			}
			finally
			{
				timer.Dispose();
				projects.PrimaryProject = oldPrimary;
				Engine.Frame = null;
				// The flag is kept in user options, so it is reset to stop it reaching other
				// tests.
				Info.AlreadyTryConfigLicense = false;
			}
		}

		[Fact]
		public void LicenseInfo_ReadsTheStoredAttempt_AndFalseForAValueThatIsNoBool()
		{
			// The flag is stored under this user option subkey as "TryConfigurateLicense".
			IOptionKey key = ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.User).CreateSubKey("44a6f6bf-d0f9-45f2-b7f1-d72f40e80bbd");
			try
			{
				Info.AlreadyTryConfigLicense = true;
				Assert.True((bool)key["TryConfigurateLicense"]);
				Assert.True(Info.AlreadyTryConfigLicense);
				// A string "True" is not a bool, so the flag reads false.
				key["TryConfigurateLicense"] = "True";
				Assert.False(Info.AlreadyTryConfigLicense);
			}
			finally
			{
				Info.AlreadyTryConfigLicense = false;
			}
		}

		[Fact]
		public void OccurrenceRegistry_SavedHistoryLoadsBackThroughTheServiceProvider()
		{
			IOccurrenceRegistryService service = Service;
			// Project 7501 has no stored registry, so a new, empty one is returned.
			IOccurrenceRegistry registry = service.LoadOrCreate(7501);
			Assert.Empty(registry.Occurrences);
			Guid target = Guid.NewGuid();
			registry.AddOccurrence(OccurrenceActionEnum.GO_MANUAL_REQUEST_LICENSE_USAGE, "Profile A", "1001 0001", "3.5.0.0", target);
			service.Save(7501, registry);

			// The registry is loaded again from the project, so each field checked here survived
			// the save.
			IOccurrence loaded = service.LoadOrCreate(7501).Occurrences.Single();
			Assert.Equal(OccurrenceActionEnum.GO_MANUAL_REQUEST_LICENSE_USAGE, loaded.Action);
			Assert.Equal("Profile A", loaded.ProfileName);
			Assert.Equal("1001 0001", loaded.TargetId);
			Assert.Equal("3.5.0.0", loaded.TargetVersion);
			Assert.Equal(target, loaded.TargetGuid);
			// A null profile name is rejected with ArgumentNullException.
			Assert.Throws<ArgumentNullException>(() => registry.AddOccurrence(OccurrenceActionEnum.Import, null, "", "", Guid.Empty));
		}

		[Fact]
		public void OccurrenceRegistry_LegacyEntryReadsAsAnImport_AndTheCurrentEntryReplacesIt()
		{
			var legacy = new MemoryStream();
			// The legacy entry starts with eight zero bytes, followed by each field as one length
			// byte and its UTF-8 bytes.
			legacy.Write(new byte[8], 0, 8);
			foreach (string field in new[] { "ACME", "3.60" })
			{
				byte[] bytes = Encoding.UTF8.GetBytes(field);
				legacy.WriteByte((byte)bytes.Length);
				legacy.Write(bytes, 0, bytes.Length);
			}
			legacy.Position = 0;
			// The entry is stored as the project's auxiliary file entry, where LoadOrCreate reads
			// it.
			ComponentManager.Singleton.GetSystemInstance<IObjectManager>().PutAuxiliaryFileEntry(7502, "ProjectTimestampHash_6b2d8ac0", legacy);

			IOccurrenceRegistry registry = Service.LoadOrCreate(7502);
			IOccurrence import = registry.Occurrences.Single();
			Assert.Equal(OccurrenceActionEnum.Import, import.Action);
			// The legacy fields become one import with profile "ACME (3.60)" and no date.
			Assert.Equal("ACME (3.60)", import.ProfileName);
			Assert.Equal("3.60", import.SoftwareVersion);
			Assert.Equal(default(DateTime), import.DateTime);

			// Saved once, the project holds both entries; the current one replaces what the legacy one adds.
			Service.Save(7502, registry);
			// After the save, loading still yields a single occurrence, so the current entry
			// replaces the legacy one.
			Assert.Equal("ACME (3.60)", Service.LoadOrCreate(7502).Occurrences.Single().ProfileName);
		}
	}
}
