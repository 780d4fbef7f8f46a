/*
 * Checks three object helpers against the host object manager: Finder walking from a POU to its
 * application and tasks, DeviceObjectCache following the matching device objects of the primary
 * project as they are added, changed and removed, and DeviceDescriptionCache following the device
 * descriptions in the repository. The small IObject classes differ only in the interfaces they add
 * to CodeObjectPlainObject. Tests that replace the primary project or install descriptions put the
 * previous state back in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using CodeObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// Answers every query with null, an empty string or true, and keeps only its meta object.
	/// </summary>
	public class CodeObjectPlainObject : IObject
	{
		public IMetaObject MetaObject { get; set; }

		public IUniqueIdGenerator UniqueIdGenerator => null;

		public IEmbeddedObject[] EmbeddedObjects => null;
		public string GetPositionText(long nPosition) => null;
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
		public bool CanRename => true;
		public bool AcceptsParentObject(IObject parentObject) => true;
		public bool CheckName(string stName) => true;
	}

	public class CodeObjectApplication : CodeObjectPlainObject, IApplicationObject { }

	public class CodeObjectTaskConfig : CodeObjectPlainObject, ITaskConfigObject { }

	public class CodeObjectTask : CodeObjectPlainObject, ITaskObject
	{
		public KindOfTask KindOf => default(KindOfTask);

		public string Interval => null;

		public string IntervalUnit => null;

		public IPouObjectList POUs => null;
	}

	public class CodeObjectTests
	{
		[Fact]
		public void Finder_FindsTheApplicationAndATaskByNameFromAnObjectBesideThem()
		{
			IObjectManager mgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			// A handle no other test here uses; the application is added at the root with
			// Guid.Empty as parent and the rest below it.
			const int handle = 9009;
			Guid app = mgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), new CodeObjectApplication(), "Application", -1);
			Guid config = mgr.AddObject(handle, app, Guid.NewGuid(), new CodeObjectTaskConfig(), "Task Configuration", -1);
			Guid task = mgr.AddObject(handle, config, Guid.NewGuid(), new CodeObjectTask(), "MainTask", -1);
			Guid pou = mgr.AddObject(handle, app, Guid.NewGuid(), new CodeObjectPlainObject(), "PLC_PRG", -1);

			IMetaObjectStub pouStub = handle.ToStub(pou);
			Assert.Equal(app, Finder.GetApplicationFrom(pouStub).ObjectGuid);
			// The name is matched regardless of case: "maintask" finds MainTask, which lies below
			// the task configuration rather than directly below the application.
			Assert.Equal(task, Finder.GetTaskFrom(pouStub, "maintask").ObjectGuid);
			Assert.False(Finder.ExistsTaskFrom(pouStub, "OtherTask"));
			// A guid never added gives null rather than a stub.
			Assert.Null(handle.ToStub(Guid.NewGuid()));
			// The POU's parent node is the application, whose children come back in the order they
			// were added: the task configuration, then PLC_PRG.
			Assert.Equal(new[] { "Task Configuration", "PLC_PRG" }, pouStub.ToPSNode().ParentNode.GetNodes().Select(node => node.GetName(false)));
		}

		[Fact]
		public void DeviceObjectCache_FollowsTheMatchingDevicesOfThePrimaryProjectThroughItsChanges()
		{
			IObjectManager mgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			HostProjects projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			const int handle = 9010;
			// Device objects for the cache: only type and id vary, the version is fixed.
			Func<int, string, IObject> device = (type, id) => new HostDeviceObject(new HostDeviceIdentification(type, id, "1.0"));
			try
			{
				// Cleared first, then set to the new project; the finally block repeats the same
				// two steps to put the old project back.
				projects.PrimaryProject = null;
				projects.PrimaryProject = new HostProject { Handle = handle };
				Guid plc = mgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), device(4096, "9010 0001"), "PLC", -1);
				// Keeps devices whose id starts with "9010"; ?. with == true makes a null id count
				// as no match, so "Other" with id "2000" is never cached.
				var cache = new DeviceObjectCache(info => info.DeviceIdentification.Id?.StartsWith("9010") == true);
				Assert.Equal(new[] { plc }, cache.GetStubs().Select(stub => stub.ObjectGuid));

				Guid io = mgr.AddObject(handle, plc, Guid.NewGuid(), device(8192, "9010 0002"), "IO", -1);
				mgr.AddObject(handle, plc, Guid.NewGuid(), device(8192, "2000"), "Other", -1);
				IMetaObjectStub plcStub = handle.ToStub(plc), ioStub = handle.ToStub(io);
				// GetStubsOf the PLC gives the PLC and its matching child; ordering by guid == io
				// sorts false before true, so the PLC comes first whatever order the cache
				// returns.
				Assert.Equal(new[] { plc, io }, cache.GetStubsOf(plcStub).Select(stub => stub.ObjectGuid).OrderBy(guid => guid == io));

				// The identification is changed through GetObjectToModify and SetObject; the new
				// id "2001" no longer starts with "9010", so the cache must drop IO.
				IMetaObject modify = mgr.GetObjectToModify(handle, io);
				((HostDeviceObject)modify.Object).DeviceIdentification = new HostDeviceIdentification(8192, "2001", "1.0");
				mgr.SetObject(modify, true, null);
				Assert.False(cache.ContainsDevice(ioStub));

				// With IO already dropped, removing the PLC leaves the cache empty.
				mgr.RemoveObject(handle, plc);
				Assert.Empty(cache.GetStubs());
			}
			finally
			{
				projects.PrimaryProject = null;
				projects.PrimaryProject = old;
			}
		}

		[Fact]
		public void DeviceDescriptionCache_LoadsTheMatchingDescriptionsAndFollowsInstallsAndRemovals()
		{
			IDeviceRepository5 repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			// Imports a minimal description of type 4096 with id "9011 " plus the name into the
			// first source; the returned identification is what RemoveDevice needs later.
			Func<string, IDeviceIdentification> install = name => repository.ImportDevice(new MemoryStream(Encoding.UTF8.GetBytes(
				"<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>9011 " + name + "</Id><Version>1.0</Version></DeviceIdentification>" +
				"<DeviceInfo><Name>" + name + "</Name></DeviceInfo></Device></DeviceDescription>")), repository.Sources[0], "", false);
			// io and cpu2 start null so the finally block can skip the ones never installed.
			IDeviceIdentification cpu = install("Cpu A"), io = null, cpu2 = null;
			try
			{
				// Filters on the DeviceInfo name, so Cpu A and Cpu C match and IO B does not; a
				// missing DeviceInfo or name counts as no match.
				var cache = new DeviceDescriptionCache(description => description.DeviceInfo?.Name?.StartsWith("Cpu") == true);
				var changes = new System.Collections.Generic.List<string>();
				cache.CollectionChanged += (sender, e) => changes.Add(e.Action.ToString());
				// The cache reports itself not loaded right after construction, yet the first
				// query already finds Cpu A.
				Assert.False(cache.IsCacheLoaded);
				Assert.True(cache.HasDeviceDecription(cpu));

				io = install("IO B");
				cpu2 = install("Cpu C");
				repository.RemoveDevice(cpu, repository.Sources[0], false);
				// Keeping only the "9011" ids leaves out descriptions the repository held before;
				// of the three installed, Cpu A was removed and IO B fails the filter.
				Assert.Equal(new[] { "9011 Cpu C" }, cache.Devices.Select(device => device.Id).Where(id => id.StartsWith("9011")));
				// The order of the collection events is part of the check.
				Assert.Equal("Add Add Remove", string.Join(" ", changes));
			}
			finally
			{
				// Each non-null identification is removed from the first source again, whether or
				// not the test got that far.
				foreach (IDeviceIdentification id in new[] { cpu, io, cpu2 }.Where(id => id != null))
					repository.RemoveDevice(id, repository.Sources[0], false);
			}
		}
	}
}
