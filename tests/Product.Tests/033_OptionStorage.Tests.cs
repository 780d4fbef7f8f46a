/*
 * Exercises the option storage that the component manager hands out: typed values on keys, change
 * and delete events, OEM customization values that fill in unset values, import of exported
 * options merged at a path, and shared subkeys seen by a second storage instance. All tests work
 * on one process-wide system storage. They use distinct T033 key names so their keys don't
 * overlap, and a separate `new OptionStorage()` is built wherever a second, independent storage is
 * needed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.OptionStorage;
using Xunit;

namespace Product.Tests
{
	public class OptionStorageTests
	{
		/// <summary>
		/// Fetched from the component manager on each access, so every test reads and writes the
		/// same system storage.
		/// </summary>
		static IOptionStorage4 Storage
		{
			get { return ComponentManager.Singleton.GetSystemInstance<IOptionStorage4>(); }
		}

		[Fact]
		public void OptionKey_HoldsSubKeysAndValuesRaisesEventsAndLetsOemDefaultsWin()
		{
			// Events are recorded as "keyName/valueName". The handlers are removed in the finally
			// block so later tests don't keep adding to these lists.
			var changed = new List<string>();
			var deleted = new List<string>();
			OptionEventHandler onChanged = (s, e) => changed.Add(e.OptionKey.Name + "/" + e.ValueName);
			OptionEventHandler onDeleted = (s, e) => deleted.Add(e.OptionKey.Name + "/" + e.ValueName);
			Storage.OptionChanged += onChanged;
			Storage.OptionDeleted += onDeleted;
			try
			{
				IOptionKey key = Storage.GetRootKey(OptionRoot.User).CreateSubKey("T033Tree").CreateSubKey("Editor");
				key["Width"] = 12;
				Assert.Equal(12, key["Width"]);
				Assert.True(key.HasValue("Width", typeof(int)));
				Assert.False(key.HasValue("Width", typeof(string)));
				// Reading a value that was never set, and that has no OEM entry, throws instead of
				// returning null.
				Assert.Throws<ArgumentException>(() => key["Missing"]);

				((HostOEMCustomization)ComponentManager.Singleton.GetSystemInstance<IEngine>().OEMCustomization)
					.SetValue("OptionStorage", "<UserRoot>/T033Tree/Editor/Height", 99);
				// Height was never set on the key. The read returns 99 from the OEM customization
				// entry whose path is <UserRoot>/T033Tree/Editor/Height.
				Assert.Equal(99, key["Height"]);

				IOptionKey tree = Storage.GetRootKey(OptionRoot.User).OpenSubKey("T033Tree");
				// Editor is the only subkey this test creates under T033Tree, so the list holds
				// exactly that name.
				Assert.Equal(new[] { "Editor" }, tree.SubKeyNames);
				tree.DeleteSubKey("Editor");
				Assert.False(tree.HasSubKey("Editor"));
				// The event text uses the key's own name "Editor", not its full path. The
				// assignment of Width raised OptionChanged, and deleting the subkey raised
				// OptionDeleted for the same value.
				Assert.Contains("Editor/Width", changed);
				Assert.Contains("Editor/Width", deleted);
			}
			finally
			{
				Storage.OptionChanged -= onChanged;
				Storage.OptionDeleted -= onDeleted;
			}
		}

		[Fact]
		public void ExportedOptions_AreImportedAndMergedAtTheirPath()
		{
			// Kept and Size exist before the import, so the asserts below can tell a merge from a
			// replacement.
			IOptionKey target = Storage.GetRootKey(OptionRoot.User).CreateSubKey("T033Import").CreateSubKey("Grid");
			target["Kept"] = "old";
			target["Size"] = 1;

			// Built in a separate storage so the system storage doesn't hold Grid yet.
			// AddUserOption then places it under T033Import in the user root.
			IOptionKey grid = new OptionStorage().GetRootKey(OptionRoot.User).CreateSubKey("Grid");
			grid["Size"] = 8;
			grid.CreateSubKey("Colors")["Back"] = "White";
			var exported = new ExportedOptions();
			exported.AddUserOption(new[] { "T033Import" }, grid);

			var stream = new MemoryStream();
			((OptionStorage)Storage).Export(exported, stream);
			// Export leaves the stream at its end, so it must be rewound before Import can read
			// it.
			stream.Position = 0;
			Storage.Import(stream);

			// Merge result: Size goes from 1 to 8, Kept stays "old", and the Colors subkey with
			// Back is added.
			Assert.Equal(8, target["Size"]);
			Assert.Equal("old", target["Kept"]);
			Assert.Equal("White", target.OpenSubKey("Colors")["Back"]);
		}

		[Fact]
		public void SharedKey_IsSeenByAnotherInstanceThroughTheLiveFolder()
		{
			var parent = (IOptionKey2)Storage.GetRootKey(OptionRoot.User).CreateSubKey("T033Live");
			// The true argument asks for a shared subkey.
			IOptionKey shared = parent.CreateSubKey("T033Shared", true);
			shared["Counter"] = 5;

			// A second, independent storage opens the same shared name and sees Counter 5, which
			// it can only get through the live folder.
			var other = (IOptionKey2)new OptionStorage().GetRootKey(OptionRoot.User).CreateSubKey("T033Live");
			IOptionKey seen = other.CreateSubKey("T033Shared", true);
			Assert.Equal(5, seen["Counter"]);
			Assert.Contains("T033Shared", parent.SubKeyNames);

			// The live folder is common application data, then the OEM product path component,
			// then Options\LiveOptions. The file checked is PID__<process name>_<process id>.pid.
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
				ComponentManager.Singleton.GetSystemInstance<IEngine>().OEMCustomization.ProductPathComponent, @"Options\LiveOptions");
			Assert.True(File.Exists(Path.Combine(folder, "PID__" + Process.GetCurrentProcess().ProcessName + "_" + Process.GetCurrentProcess().Id + ".pid")));

			parent.DeleteSubKey("T033Shared");
			// A delete made through one storage instance is visible in the other.
			Assert.False(other.HasSubKey("T033Shared"));
		}

		// An ordinary subkey, as an import's merge creates one, leaves a key with a shared subkey live; the project root refuses a
		// shared subkey and keeps its own subkeys; a key not yet in a storage (as the serializer makes one) keeps a shared subkey as
		// an ordinary one.
		[Fact]
		public void SharedKey_StaysSeenAfterAnOrdinarySubKeyAndTheProjectRootStaysLocal()
		{
			var parent = (IOptionKey2)Storage.GetRootKey(OptionRoot.User).CreateSubKey("T033LiveMix");
			parent.CreateSubKey("T033MixShared", true)["Counter"] = 3;
			parent.CreateSubKey("Plain");
			Assert.Equal(3, parent.OpenSubKey("T033MixShared")["Counter"]);
			parent.DeleteSubKey("T033MixShared");

			var root = (IOptionKey2)Storage.GetRootKey(OptionRoot.Project);
			root.CreateSubKey("T033Local")["Size"] = 1;
			Assert.Throws<NotSupportedException>(() => root.CreateSubKey("T033Shared", true));
			Assert.Equal(1, root.OpenSubKey("T033Local")["Size"]);

			var loose = new OptionKey();
			loose.CreateSubKey("T033Loose", true)["Size"] = 2;
			Assert.Equal(2, loose.OpenSubKey("T033Loose")["Size"]);
		}
	}
}
