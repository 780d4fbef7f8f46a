/*
 * Checks channel address allocation in four unit tests and one run of the whole program. The unit
 * tests cover four steps: free gaps are found around occupied channels of one channel type, a
 * channel is placed at the first aligned spot in those gaps, the searched range is narrowed for
 * cluster-redundant projects and devices, and channels outside a redundancy object's area are
 * reported. Collaborators are fakes built from member names and values, or instances made by the
 * component manager from class ids. The last test drives the program with a script and reads back
 * the addresses it assigned.
 */
using System;
using System.IO;
using System.Linq;
using ChannelAddressAllocator;
using ChannelAddressAllocator.Helpers;
using CdsObjectsHelper.Messages;
using CdsObjectsHelper.Objects;
using CdsObjectsHelper.Verifications;
using CodeObject;
using ChannelAddressAllocator.Verifications;
using PELTELOR.ElreVia.Redundancy;
using Evsatro.Utilities.IecVar;
using Nexto.CodeObjectExtended;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Product.Tests.Redundancy;
using Xunit;

namespace Product.Tests
{
	public class ChannelAddressAllocatorTests
	{
		/// <summary>
		/// One shared device stub, so every channel built by Channel belongs to the same device.
		/// </summary>
		private static readonly IMetaObjectStub Device = Fake<IMetaObjectStub>.Of("ObjectGuid", Guid.NewGuid());

		/// <summary>
		/// Bounds are inclusive bit addresses, so %IX0.0 to %IX1.7 covers bytes 0 and 1.
		/// </summary>
		private static AddressRange Range(string start, string end) => new AddressRange(new IecVariable(start), new IecVariable(end));

		/// <summary>
		/// Every channel starts as an input; a test sets ChannelType itself where it needs another
		/// type.
		/// </summary>
		private static Mapping Channel(string address, int sizeInBits) =>
			new Mapping { DeviceStub = Device, ChannelType = ChannelType.Input, StartIecVar = new IecVariable(address), SizeInBits = sizeInBits };

		[Fact]
		public void FreeRanges_AreTheGapsAroundOccupiedChannelsOfTheSameType()
		{
			// The helper comes from the component manager by its class id, not from a constructor.
			IFreeRangesHelper helper = ComponentManager.Singleton.CreateInstance<IFreeRangesHelper>(new Guid("{29733259-B3F3-41F8-B4E4-D70006B5D2BE}"));
			IFinder plcFinder = Fake<IFinder>.Of("PlcDeviceStub", Fake<IMetaObjectStub>.Of("ObjectGuid", Guid.NewGuid()));
			var registries = new MappingRegistries(Fake<IFinderFactory>.Of("CreateFrom", plcFinder));
			var occupied = Channel("%IW2", 16);
			var output = Channel("%QB6", 8);
			// The output at %QB6 lies inside the searched bytes but has another type, so it must
			// leave no gap.
			output.ChannelType = ChannelType.Output;
			registries.AddNewRegistries(new[] { occupied, output });

			// Searching bytes 0 to 9 for an input: the expected gaps show the word %IW2 occupying
			// bytes 2 and 3, which leaves bytes 0-1 and 4-9 free.
			var free = helper.FindFreeRanges(registries, Channel("%IB0", 8), Range("%IX0.0", "%IX9.7")).ToList();

			Assert.Equal(new[] { Range("%IX0.0", "%IX1.7"), Range("%IX4.0", "%IX9.7") }, free);
		}

		[Fact]
		public void Allocation_TakesTheFirstFittingRangeAlignedToTheChannelSize()
		{
			var allocator = new AddressAllocator(Fake<IChannelMappingsHelper>.Of());
			// A 32-bit channel needs a 4-byte block starting on a 4-byte boundary.
			var channel = Channel("%ID0", 32);

			// In the first range the only aligned start at or after bit 1.3 is byte 4, and its
			// block runs to byte 7, past 6.7. In the second range the first aligned start after
			// 7.5 is byte 8, which gives %ID8.
			var allocated = allocator.AllocateMappingInFreeRanges(channel, new[] { Range("%IX1.3", "%IX6.7"), Range("%IX7.5", "%IX20.7") });

			// The allocator writes the address into the channel it was given and returns that same
			// object.
			Assert.Same(channel, allocated);
			Assert.Equal("%ID8", allocated.StartIecVar.ToString());
			var bit = Channel("%IX0.0", 1);
			// A one-bit range exactly fits a one-bit channel.
			Assert.Equal("%IX1.3", allocator.AllocateMappingInFreeRanges(bit, new[] { Range("%IX1.3", "%IX1.3") }).StartIecVar.ToString());
			// A word has no fit in 0.1 to 2.7: byte 0 starts before bit 0.1 and byte 2 would run
			// into byte 3, so null comes back.
			Assert.Null(allocator.AllocateMappingInFreeRanges(Channel("%IW0", 16), new[] { Range("%IX0.1", "%IX2.7") }));
		}

		[Fact]
		public void RangeFilter_FollowsTheRedundantAreasOnlyInClusterRedundantProjects()
		{
			// The redundant area covers bytes 10 to 19, and 100 is the limit from which
			// non-redundant devices start, as the second assert shows.
			var areas = new RedundantAreaAddress
			{
				RedundancyIMemoryOffset = new IecVariableRange(new IecVariable("%IB10"), new IecVariable("%IB19")),
				RedundancyIMemoryLimit = 100,
			};
			// The fakes read these flags through lambdas, so flipping them between asserts changes
			// the filter without rebuilding the helper.
			bool redundantProject = false, redundantDevice = false;
			var helper = new RangeFilterHelper(
				Fake<IProjectInformationProvider>.Of("IsClusterRedundancyEnabledFrom", (Func<IMetaObjectStub, bool>)(s => redundantProject)),
				Fake<IRedundantAreaAddressProvider>.Of("GetRedundantAreaAddress", areas),
				Fake<IRedundantDeviceConstraints>.Of("ShouldAllocateInRedundantArea", (Func<IMetaObjectStub, bool>)(s => redundantDevice)),
				Fake<ITargetSettingsHelper>.Of("GetMemoryEndAddress", 1023));
			var channel = Channel("%IW0", 16);

			// Without cluster redundancy the filter is the whole memory, from byte 0 to the end
			// address 1023.
			Assert.Equal(Range("%IX0.0", "%IX1023.7"), helper.CreateRangeFilter(channel));
			redundantProject = true;
			// In a redundant project, a device kept out of the redundant area gets the memory from
			// the limit, byte 100, to the end.
			Assert.Equal(Range("%IX100.0", "%IX1023.7"), helper.CreateRangeFilter(channel));
			redundantDevice = true;
			// A device that must go in the redundant area is confined to its bytes 10 to 19.
			Assert.Equal(Range("%IX10.0", "%IX19.7"), helper.CreateRangeFilter(channel));
		}

		[Fact]
		public void RedundantChannelVerifier_ReportsChannelsOutsideTheAreaOfTheRedundancyObject()
		{
			var project = new RedundancyTestProject();
			IRedundancyObject5 ro = project.Read();
			// The area starts at byte 10 and is 10 bytes long, so it covers bytes 10 to 19.
			ro.RegisterRedundantArea("%IB10", 10);
			// The global variable list is registered outside the area, so the constraints below
			// keep it out while the redundancy object itself goes in.
			ro.RegisterNonRedundantArea(project.Gvl);
			IMetaObjectStub gvl = Stubber.ToStub(project.Handle, project.Gvl), redundancy = Stubber.ToStub(project.Handle, project.Redundancy);
			var constraints = ComponentManager.Singleton.CreateInstance<IRedundantDeviceConstraints>(new Guid("{03283DD9-AD31-4FE1-8530-D5C7C8832215}"));
			Assert.False(constraints.ShouldAllocateInRedundantArea(gvl));
			Assert.True(constraints.ShouldAllocateInRedundantArea(redundancy));

			// Captured by the IecAddress lambda, so reassigning it moves the channel without
			// rebuilding the fakes.
			string address = "%IW18";
			var parameter = Fake<IParameter>.Of("ChannelType", ChannelType.Input, "GetBitSize", 16L,
				"IoMapping", Fake<IIoMapping>.Of("IecAddress", (Func<object[], object>)(a => address)));
			// Collects the argument array passed as the fourth argument of each Messager.Add call.
			var errors = new System.Collections.Generic.List<object[]>();
			var context = Fake<IVerifyContext>.Of(
				"Finder", Fake<IFinder>.Of("ReferenceStub", gvl, "GetAllDevices", new[] { redundancy }),
				"Messager", Fake<IMessager>.Of("Add", (Func<object[], object>)(a => { errors.Add((object[])a[3]); return null; })));
			var verifier = new RedundantChannelAddressVerifier(
				Fake<IProjectInformationProvider>.Of("IsClusterRedundancyEnabledFrom", true, "IsHighPerformancePlc", true),
				ComponentManager.Singleton.CreateInstance<IRedundantAreaAddressProvider>(new Guid("{77AE93D2-E19A-48D4-ABC0-29BA8DB680BF}")),
				constraints,
				Fake<IChannelMappingsHelper>.Of("GetIoMappingsConnectorParameterPair", new[] { (Fake<IConnector>.Of(), parameter) }),
				Fake<ITargetSettingsHelper>.Of("GetMemoryEndAddress", 1023));

			// %IW18 takes bytes 18 and 19, the last two bytes of the area, so nothing is reported.
			verifier.VerifyBeforeCompile(context);
			Assert.Empty(errors);
			// %IW19 takes bytes 19 and 20 and so crosses the end of the area.
			address = "%IW19";
			verifier.VerifyBeforeCompile(context);
			// The message arguments hold the channel's address first and the area's bounds from
			// the third on.
			Assert.Equal("%IW19", errors.Single()[0].ToString());
			Assert.Equal(new[] { "%IX10.0", "%IX19.7" }, errors.Single().Skip(2).Select(o => o.ToString()));
		}
	}

	public class ChannelAddressAllocatorProjectTests
	{
		/// <summary>
		/// Writes a minimal device description named after the id into the folder and returns its
		/// path for the import script.
		/// </summary>
		private static string Description(string stFolder, string stId, int nType, string stBody)
		{
			string stPath = Path.Combine(stFolder, stId + ".devdesc.xml");
			File.WriteAllText(stPath, "<DeviceDescription><Device><DeviceIdentification><Type>" + nType + "</Type><Id>" + stId + "</Id><Version>1.0</Version></DeviceIdentification>" +
				"<DeviceInfo><Name>" + stId + "</Name><Vendor>Maker</Vendor></DeviceInfo>" + stBody + "</Device></DeviceDescription>");
			return stPath;
		}

		// The program adds to a controller of the Nexto set (5 input and 16 output bytes) three modules with a word input and a byte output
		// channel each, and writes the channels' addresses ("auto" for an address left automatic).
		[Fact]
		public void AddingModulesToAController_AllocatesTheirChannelsTheNextFreeAddressesInItsMemory()
		{
			// The folder is reused between runs; CreateDirectory leaves an existing one as it is.
			string stFolder = Path.Combine(Path.GetTempPath(), "t003-allocation");
			Directory.CreateDirectory(stFolder);
			// Input memory is 5 bytes: M1's word takes bytes 0-1 and M2's takes bytes 2-3, while
			// M3's would need bytes 4-5, one past the end. The 16 output bytes hold all three byte
			// outputs.
			string stPlc = Description(stFolder, "160E F300", 4096, "<TargetSettings><section name='memory-layout'><setting name='input-size'><value>5</value></setting>" +
				"<setting name='output-size'><value>16</value></setting></section></TargetSettings><Connector moduleType='1' interface='Bus' role='parent' connectorId='1' hostpath='-1'/>");
			string stModule = Description(stFolder, "AI1", 43702, "<Connector moduleType='2' interface='Bus' role='child' connectorId='1' hostpath='-1'><HostParameterSet>" +
				"<Parameter ParameterId='1' type='std:WORD'><Attributes channel='input'/><Name>In</Name></Parameter>" +
				"<Parameter ParameterId='2' type='std:BYTE'><Attributes channel='output'/><Name>Out</Name></Parameter></HostParameterSet></Connector>");
			string stResult = Path.Combine(stFolder, "addresses.txt"), stScript = Path.Combine(stFolder, "allocate.py");
			File.WriteAllText(stScript,
				"for f in (r'" + stPlc + "', r'" + stModule + "'): device_repository.import_device(f, device_repository.sources[0])\n" +
				"p = projects.create(r'" + Path.Combine(stFolder, "Allocation.project") + "', True)\n" +
				"p.add('Plc', DeviceID(4096, '160E F300', '1.0'))\n" +
				"plc = p.find('Plc')[0]\n" +
				"out = open(r'" + stResult + "', 'w')\n" +
				"for name in ('M1', 'M2', 'M3'):\n" +
				"    plc.add(name, DeviceID(43702, 'AI1', '1.0'), None)\n" +
				"    for c in plc.find(name, False)[0].connectors[0].host_parameters:\n" +
				"        out.write(name + ' ' + ('auto ' if c.io_mapping.automatic_iec_address else '') + c.io_mapping.manual_iec_address + '\\n')\n" +
				"out.close()\n");
			// A result file left by an earlier run is removed, so the assert below only sees what
			// this run wrote.
			File.Delete(stResult);

			// The program runs without its window, executes the script and exits with the code
			// checked below.
			var run = MT9000Process.Run("--noui --runscript \"" + stScript + "\"");

			Assert.True(run.exitCode == 0, run.error);
			// The third module's input finds no room in the input memory and stays automatic.
			Assert.Equal(new[] { "M1 %IW0", "M1 %QB0", "M2 %IW2", "M2 %QB1", "M3 auto %IW0", "M3 %QB2" }, File.ReadAllLines(stResult));
		}
	}
}
