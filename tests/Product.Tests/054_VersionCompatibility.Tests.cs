/*
 * A test provider records which selection-control methods the version compatibility manager calls.
 * The test runs the check first in the newest-library mode and then in another mode. The control
 * appends to a shared static call list, which the test clears first. The test also subscribes to
 * the stage events to record their nesting and flags, and always unsubscribes in finally because
 * the manager is a system-wide instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// A library version selection, joined to the manager by the library provider's type guid.
	/// </summary>
	[TypeGuid("{857DF3EF-D450-4BBC-94A5-D5219326DFE9}")]
	public class TestLibraryVersionProvider : IVersionSelectionControlProvider
	{
		/// <summary>
		/// Shared by every control instance, so the test can read the order of calls without
		/// holding the control.
		/// </summary>
		public static readonly List<string> Calls = new List<string>();

		public string ProviderName
		{
			get { return "Libraries"; }
		}

		public Control GetControl()
		{
			return new TestLibraryVersionControl();
		}

		private class TestLibraryVersionControl : UserControl, IVersionSelectionControl2
		{
			public Guid Provider
			{
				// Read from the provider's own TypeGuid attribute, so the control and the provider
				// report the same id.
				get { return TypeGuidAttribute.FromType(typeof(TestLibraryVersionProvider)).Guid; }
			}

			public bool NewVersionAvailable(bool bAutomaticCheck)
			{
				return true;
			}

			public void Initialize()
			{
				Calls.Add("Initialize");
			}

			public void Save()
			{
				Calls.Add("Save");
			}

			public Dictionary<string, string> SetAllItemsToNewestVersion()
			{
				Calls.Add("Newest");
				return new Dictionary<string, string> { { "Standard 1.0", "1.1" } };
			}
		}
	}

	public class VersionCompatibilityTests
	{
		[Fact]
		public void CheckVersioning_InTheChosenSilentModeSavesTheNewestLibrariesOnceAndThenSkips()
		{
			var mgr = ComponentManager.Singleton.GetSystemInstance<IVersionCompatibilityManager4>();
			var stages = new List<string>();
			EventHandler<UpdateEnvironmentEventArgs> onBegin = (s, e) => stages.Add("+" + e.Stage + ":" + (e.Flags & VersionUpdateFlags.SilentNewestVersionMode));
			EventHandler<UpdateEnvironmentEventArgs> onEnd = (s, e) => stages.Add("-" + e.Stage);
			mgr.BeginUpdateEnvironmentStage += onBegin;
			mgr.EndUpdateEnvironmentStage += onEnd;
			TestLibraryVersionProvider.Calls.Clear();
			try
			{
				mgr.SetVersionSelectionMode(VersionSelectionMode.NewestLibManVersion);
				mgr.CheckVersioning(1);
				Assert.Equal("Initialize", TestLibraryVersionProvider.Calls[0]);
				// Everything from the first Newest call on must be exactly Newest and then Save:
				// the newest versions are saved once, with no other call after them.
				Assert.Equal(new[] { "Newest", "Save" }, TestLibraryVersionProvider.Calls.Skip(TestLibraryVersionProvider.Calls.IndexOf("Newest")));
				// Stages nest: Placeholders opens and closes inside Overall, and both begin with
				// the silent flag set.
				Assert.Equal(new[] { "+Overall:SilentNewestVersionMode", "+Placeholders:SilentNewestVersionMode", "-Placeholders", "-Overall" }, stages);

				int nCalls = TestLibraryVersionProvider.Calls.Count;
				mgr.SetVersionSelectionMode(VersionSelectionMode.NewestVersion);
				mgr.CheckVersioning(1);
				Assert.Equal(nCalls, TestLibraryVersionProvider.Calls.Count);
			}
			finally
			{
				mgr.BeginUpdateEnvironmentStage -= onBegin;
				mgr.EndUpdateEnvironmentStage -= onEnd;
			}
		}
	}
}
