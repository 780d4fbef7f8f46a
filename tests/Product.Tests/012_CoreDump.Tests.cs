/*
 * Checks how each core-dump section creator writes an online application's state: the call stack,
 * device log, memory areas, raw stack frames and properties monitored by call. It also checks the
 * byte-order reader and the full dump command run from a script. Each unit test fills the host
 * online application, and a compile context where one is needed, under a fresh Guid. Write then
 * builds the creator by reflection, runs its Create after a 3-byte lead and returns a reader
 * placed at the section's first byte. Each test reads the expected layout back field by field,
 * then checks that an application lacking the needed data yields no section.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using Xunit;

namespace Product.Tests
{
	public class CoreDumpTests
	{
		/// <summary>
		/// The section creators and their tag enum are found by full type name in this assembly,
		/// and members that are not public are reached with non-public binding flags.
		/// </summary>
		private static readonly Assembly Product = typeof(HostOnlineManager).Assembly;

		/// <summary>
		/// Each test calls this several times for the same Guid and expects the same application
		/// back each time, so data added before Write is what the creator sees.
		/// </summary>
		private static HostOnlineApplication App(Guid app) => (HostOnlineApplication)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>().GetApplication(app);

		/// <summary>
		/// The creators get code regions, signatures, instances and the pointer size from a compile
		/// context, so registering one under the Guid separates a dumpable application from the
		/// test's "other" Guids, which get none.
		/// </summary>
		private static HostCompileContext Context(Guid app)
		{
			var lm = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			var context = new HostCompileContext(app);
			// The indexer replaces any context already stored for this Guid.
			lm.CompileContexts[app] = context;
			return context;
		}

		// Creates the section creator as the core dump does, and writes its section after a 3-byte lead.
		private static BinaryReader Write(string creator, string tag, object[] args, out bool created, out object section, HostProgressCallback progress = null)
		{
			Type tags = Product.GetType("PELTELOR.ElreVia.CoreDump.TOC_TAGS");
			// The constructor receives the TOC_TAGS value parsed from the tag name first, then the
			// test's own arguments: for example TAG_MEMORYAREA, then the area, then the
			// application Guid.
			section = Activator.CreateInstance(Product.GetType("PELTELOR.ElreVia.CoreDump." + creator), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { Enum.Parse(tags, tag) }.Concat(args).ToArray(), null);
			var stream = new MemoryStream();
			var writer = new BinaryWriter(stream);
			// Three zero bytes go first, so a creator that set its offset to zero instead of
			// reading the stream position would fail the Offset check below.
			writer.Write(new byte[3]);
			created = (bool)section.GetType().GetMethod("Create", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(section, new object[] { writer, progress ?? new HostProgressCallback() });
			// Offset must equal the writer's position when Create began, and Size must equal the
			// bytes Create added; both hold even when Create returns false.
			Assert.Equal(3L, Get<long>(section, "Offset"));
			Assert.Equal(stream.Length - 3, Get<long>(section, "Size"));
			// The reader shares the stream, so it starts at the section's first byte and can read
			// on to the end of what Create wrote.
			stream.Position = 3;
			return new BinaryReader(stream);
		}

		/// <summary>
		/// Reads an instance property whether public or not; the unboxing cast fails unless T
		/// matches the property's type, which is why Flags is read as object.
		/// </summary>
		private static T Get<T>(object o, string property) => (T)o.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);

		private static DataLocation Loc(ushort area, int offset) => new DataLocation { Area = area, Offset = offset };

		[Fact]
		public void Callstack_WritesEachCallsLocationsAndStackPointer()
		{
			var app = Guid.NewGuid();
			App(app).CallStackEntries.Add(new HostCallStackEntry { LocationPOU = Loc(1, 0x100), LocationInstance = Loc(2, 8), StackPointer = 0x2000 });
			App(app).CallStackEntries.Add(new HostCallStackEntry { LocationPOU = Loc(1, 0x40), LocationInstance = Loc(3, 0), StackPointer = 0x1FF0 });
			BinaryReader r = Write("CallstackSectionCreator", "TAG_CALLSTACK", new object[] { app }, out bool created, out _);

			Assert.True(created);
			// Each entry is a 20-byte record: the POU location as a ushort area and an int offset,
			// the instance location in the same form, and the stack pointer as a ulong, all in the
			// order the entries were added.
			Assert.Equal(new object[] { (ushort)1, 0x100, (ushort)2, 8, 0x2000UL, (ushort)1, 0x40, (ushort)3, 0, 0x1FF0UL },
				new object[] { r.ReadUInt16(), r.ReadInt32(), r.ReadUInt16(), r.ReadInt32(), r.ReadUInt64(), r.ReadUInt16(), r.ReadInt32(), r.ReadUInt16(), r.ReadInt32(), r.ReadUInt64() });
			// Ending exactly at the stream's end shows there is no entry count before the records
			// and nothing after them.
			Assert.Equal(r.BaseStream.Length, r.BaseStream.Position);
		}

		[Fact]
		public void DeviceLog_WritesEntriesWithComponentNamesRuntimeSeveritiesAndTimestamps()
		{
			var app = Guid.NewGuid();
			var device = new HostOnlineDevice();
			App(app).OnlineDevice = device;
			device.ComponentNames[7] = "CmpApp";
			// The timestamp is one day past the Unix epoch, which the record below expects as
			// 86,400,000, the number of milliseconds in a day; the ticks entry's 42 is written
			// unchanged.
			device.LogEntries.Add(new HostLogEntry { Severity = LogSeverity.LOGSV_ERROR, CmpID = 7, TimeFormat = TimeFormat.TF_DATETIME_ELAPSED, TimeStamp = new DateTime(1970, 1, 2), Info = "stop" });
			device.LogEntries.Add(new HostLogEntry { Severity = LogSeverity.LOGSV_COMPILE_ERROR, CmpID = 9, TimeFormat = TimeFormat.TF_TICKS, TimestampTick = 42, Info = "x" });
			BinaryReader r = Write("DeviceLogSectionCreator", "TAG_DEVICELOG", new object[] { app }, out bool created, out _);

			Assert.True(created);
			Assert.Equal(2, r.ReadInt32());
			// Per entry: a uint severity, a uint component id, an int name length and the name's
			// chars, a time-format byte, a ulong timestamp, then the info text's int length and
			// chars; the int count read above comes before all entries.
			Assert.Equal(new object[] { 0x80u, 7u, 6, "CmpApp", (byte)1, 86400000UL, 4, "stop" },
				new object[] { r.ReadUInt32(), r.ReadUInt32(), r.ReadInt32(), new string(r.ReadChars(6)), r.ReadByte(), r.ReadUInt64(), r.ReadInt32(), new string(r.ReadChars(4)) });
			// An unknown component is written with an empty name.
			Assert.Equal(new object[] { 0x04u, 9u, 0, (byte)4, 42UL, 1, "x" },
				new object[] { r.ReadUInt32(), r.ReadUInt32(), r.ReadInt32(), r.ReadByte(), r.ReadUInt64(), r.ReadInt32(), new string(r.ReadChars(1)) });

			// With the list cleared nothing is left to write, and Create returns false.
			device.LogEntries.Clear();
			Write("DeviceLogSectionCreator", "TAG_DEVICELOG", new object[] { app }, out created, out _);
			Assert.False(created);
		}

		// Reads back the run-length blocks: a header below 0x80 is followed by header + 1 bytes, one from 0x80 on by a byte repeated header - 0x7D times.
		private static byte[] Decode(BinaryReader r)
		{
			var bytes = new List<byte>();
			// Reads until the stream ends, so the encoded bytes must be the last data in the
			// stream.
			while (r.BaseStream.Position < r.BaseStream.Length)
			{
				byte header = r.ReadByte();
				// Example: header 0x02 is followed by 3 literal bytes, header 0x80 by one byte
				// repeated 3 times, and header 0xFF by one byte repeated 130 times.
				if (header < 0x80)
					bytes.AddRange(r.ReadBytes(header + 1));
				else
					bytes.AddRange(Enumerable.Repeat(r.ReadByte(), header - 0x7D));
			}
			return bytes.ToArray();
		}

		[Fact]
		public void MemoryArea_WritesTheAreaRunLengthEncodedWithCodeAsZerosAndReportsProgress()
		{
			var app = Guid.NewGuid();
			// Bytes 0-999 cycle through 0 to 6, bytes 1000-1999 are 0xCC and bytes 2000-2999 are
			// zero, so the encoder meets both varied stretches and long runs.
			var memory = Enumerable.Range(0, 3000).Select(i => (byte)(i < 1000 ? i % 7 : i < 2000 ? 0xCC : 0)).ToArray();
			App(app).AreaMemory[2] = memory;
			App(app).AreaStartAddresses[2] = 0x8000;
			App(app).MaxReadSize = 700;
			var context = Context(app);
			// PLC_PRG at 1000 with 600 bytes and FB at 1600 with 400 bytes together cover exactly
			// 1000-1999, the 0xCC stretch that must come back as zeros.
			context.CompiledPOUs.Add(new HostCompiledPOU("PLC_PRG", 1, 2, 1000, 600));
			context.CompiledPOUs.Add(new HostCompiledPOU("FB", 2, 2, 1600, 400));
			// Hidden's range 2500-2599 already holds zeros, so the expected bytes are the same
			// whether or not that range is blanked.
			var hidden = new HostCompiledPOU("Hidden", 3, 2, 2500, 100);
			hidden.Flags.Add(CompiledPOUFlags.CmpflagHideInIecDebug);
			context.CompiledPOUs.Add(hidden);
			var area = new HostArea { Index = 2, Size = 3000, Flags = AreaFlags.AREA_FLAG_READABLE_ONLINE };
			var progress = new HostProgressCallback();
			BinaryReader r = Write("MemoryAreaSectionCreator", "TAG_MEMORYAREA", new object[] { area, app }, out bool created, out _, progress);

			Assert.True(created);
			// The header is the int area index, the uint area size and the uint start address.
			Assert.Equal(new object[] { 2, 3000u, 0x8000u }, new object[] { r.ReadInt32(), r.ReadUInt32(), r.ReadUInt32() });
			Assert.Equal(memory.Select((b, i) => i >= 1000 && i < 2000 ? (byte)0 : b).ToArray(), Decode(r));
			// Progress is read after Create returns, so this is the last item the creator set.
			Assert.Equal("Memory area (2/2 KB)", progress.Item);

			// Without a compile context the code regions are not known, so an area that is read online is not dumped.
			var other = Guid.NewGuid();
			Write("MemoryAreaSectionCreator", "TAG_MEMORYAREA", new object[] { area, other }, out created, out _);
			Assert.False(created);
			// Nor is an area that is not read online: without a compile context the pointer size is not known.
			Write("MemoryAreaSectionCreator", "TAG_MEMORYAREA", new object[] { new HostArea { Index = 2, Size = 3000 }, other }, out created, out _);
			Assert.False(created);
		}

		[Fact]
		public void RawStack_WritesEachFrameOfItsPOUsStackSizeAndMarksUnknownFramesIncomplete()
		{
			var app = Guid.NewGuid();
			// Each byte of area 5 equals its offset, so every byte read back shows where in the
			// stack it came from.
			App(app).AreaMemory[5] = Enumerable.Range(0, 64).Select(i => (byte)i).ToArray();
			App(app).AreaStartAddresses[5] = 0x1000;
			var context = Context(app);
			context.Signatures.Add(new HostSignature(1, "PLC_PRG", Operator.tcPOUProgramInstance) { CalleeSize = 16 });
			context.Signatures.Add(new HostSignature(2, "F", Operator.tdPOUFunctionBlock) { CalleeSize = 8 });
			context.CompiledPOUs.Add(new HostCompiledPOU("PLC_PRG", 1, 1, 0x100, 50));
			context.CompiledPOUs.Add(new HostCompiledPOU("F", 2, 1, 0x200, 50));
			// The innermost call comes first: F's frame at stack pointer 0x1010, then PLC_PRG's at
			// 0x1000. Their code offsets, 0x200 and 0x100, are the compiled offsets of F and
			// PLC_PRG.
			App(app).CallStackEntries.Add(new HostCallStackEntry { LocationPOU = Loc(1, 0x200), StackPointer = 0x1010 });
			App(app).CallStackEntries.Add(new HostCallStackEntry { LocationPOU = Loc(1, 0x100), StackPointer = 0x1000 });
			BinaryReader r = Write("RawStackSectionCreator", "TAG_RAWSTACK", new object[] { app }, out bool created, out object section);

			Assert.True(created);
			// An int count of 2 comes first, then a pair of uints for each frame in call-stack
			// order, with the stack pointers 0x1010 and 0x1000 as the second value of each pair.
			Assert.Equal(new object[] { 2, 8u, 0x1010u, 24u, 0x1000u }, new object[] { r.ReadInt32(), r.ReadUInt32(), r.ReadUInt32(), r.ReadUInt32(), r.ReadUInt32() });
			// Area 5 starts at 0x1000, so F's 8 bytes (its CalleeSize) come from offset 0x10 and
			// PLC_PRG's 16 bytes from offset 0, giving the values 16-23 and then 0-15.
			Assert.Equal(Enumerable.Range(16, 8).Concat(Enumerable.Range(0, 16)).Select(i => (byte)i).ToArray(), r.ReadBytes(24));
			Assert.Equal("None", Get<object>(section, "Flags").ToString());

			// A call of a POU that has no compiled code gives an empty frame, and the section is incomplete.
			App(app).CallStackEntries.Add(new HostCallStackEntry { LocationPOU = Loc(1, 0x300), StackPointer = 0x1030 });
			Write("RawStackSectionCreator", "TAG_RAWSTACK", new object[] { app }, out created, out section);
			Assert.True(created);
			// Code offset 0x300 belongs to no compiled POU; Create still returns true, but Flags
			// becomes Incomplete.
			Assert.Equal("Incomplete", Get<object>(section, "Flags").ToString());

			// An application without a compile context has no known pointer size, so its stack is left out.
			var other = Guid.NewGuid();
			App(other).CallStackEntries.Add(new HostCallStackEntry { LocationPOU = Loc(1, 0x100), StackPointer = 0x1000 });
			Write("RawStackSectionCreator", "TAG_RAWSTACK", new object[] { other }, out created, out _);
			Assert.False(created);
		}

		[Fact]
		public void MonitoringCall_WritesTheValueOfEachPropertyMonitoredByCallOnceForEachInstance()
		{
			var app = Guid.NewGuid();
			var context = Context(app);
			var fb = new HostSignature(4, "FB_Motor", Operator.tdPOUFunctionBlock);
			foreach (var name in new[] { "Speed", "Temp" })
			{
				var property = new HostVariable(name, new HostCompiledType(TypeClass.T_INT));
				// These attributes make each variable a property with a getter; only Speed is
				// monitored by call, so Temp never appears in the output.
				property.AttributeValues[CompileAttributes.ATTRIBUTE_PROPERTY] = "";
				property.AttributeValues[CompileAttributes.ATTRIBUTE_GET] = "";
				property.AttributeValues[CompileAttributes.ATTRIBUTE_MONITORING] = name == "Speed" ? CompileAttributes.ATTRIBUTEVALUE_CALL : "variable";
				fb.Variables.Add(property);
			}
			context.Signatures.Add(fb);
			// motor1 is listed twice under signature 4 but must still yield only one record.
			context.Instances[4] = new[] { "PLC_PRG.motor1", "PLC_PRG.motor2", "PLC_PRG.motor1" };
			var speed1 = new HostPropertyAddressInfo { AreaInstance = 3, OffsetInstance = 0x40, AreaProperty = 1, OffsetGet = 0x900 };
			context.VarReferences["PLC_PRG.motor1.Speed"] = new VarRef(app, speed1);
			// motor2's reference has an empty address info with no raw value stored under it.
			context.VarReferences["PLC_PRG.motor2.Speed"] = new VarRef(app, new HostPropertyAddressInfo());
			// The bytes 0x2C, 0x01 are the little-endian 0x012C, which is 300 as a short.
			App(app).RawValues[speed1] = new byte[] { 0x2C, 0x01 };
			BinaryReader r = Write("MonitoringCallSectionCreator", "TAG_MONITORINGCALL", new object[] { app }, out bool created, out _);

			// motor2's value cannot be read, so it is left out; motor1 is written once.
			Assert.True(created);
			// The record holds the instance area and offset, the property area and getter offset,
			// the value's int length of 2, then the value itself.
			Assert.Equal(new object[] { (ushort)3, 0x40, (ushort)1, 0x900, 2, (short)300 },
				new object[] { r.ReadUInt16(), r.ReadInt32(), r.ReadUInt16(), r.ReadInt32(), r.ReadInt32(), r.ReadInt16() });
			Assert.Equal(r.BaseStream.Length, r.BaseStream.Position);

			// Without a compile context no property is known, so the section is left out.
			Write("MonitoringCallSectionCreator", "TAG_MONITORINGCALL", new object[] { Guid.NewGuid() }, out created, out _);
			Assert.False(created);
		}

		// The program's core-dump command writes the built, logged-in application's sections and reads their table of contents back.
		[Fact]
		public void CoreDumpCommand_WritesTheLoggedInApplicationsSectionsAndReadsThemBack()
		{
			// The folder has a fixed name under the temp path, so each run overwrites the same
			// files.
			string stFolder = Path.Combine(Path.GetTempPath(), "t012-dump");
			Directory.CreateDirectory(stFolder);
			string stPlc = Path.Combine(stFolder, "DumpPlc.devdesc.xml"), stScript = Path.Combine(stFolder, "dump.py");
			// Type 4096, id "Dump PLC" and version 1.0 match the DeviceID the script adds to the
			// project.
			File.WriteAllText(stPlc, "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>Dump PLC</Id><Version>1.0</Version>" +
				"</DeviceIdentification><DeviceInfo><Name>PLC</Name><Vendor>Maker</Vendor></DeviceInfo></Device></DeviceDescription>");
			// The script imports the description, creates a project with a Plc and one POU,
			// builds, logs in without online change, then runs the online core-dump command into
			// app.core.
			File.WriteAllText(stScript,
				"device_repository.import_device(r'" + stPlc + "', device_repository.sources[0])\n" +
				"p = projects.create(r'" + Path.Combine(stFolder, "Dump.project") + "', True)\n" +
				"p.add('Plc', DeviceID(4096, 'Dump PLC', '1.0'))\n" +
				"p.active_application.create_pou('POU_A')\n" +
				"system.commands['build'].execute()\n" +
				"online.create_online_application().login(OnlineChangeOption.Never, False)\n" +
				"system.commands['online', 'coredump'].execute(r'" + Path.Combine(stFolder, "app.core") + "')\n");

			// Runs the product without a UI on the script; the result carries the exit code and
			// the error output.
			var run = MT9000Process.Run("--noui --runscript \"" + stScript + "\"");

			// A nonzero exit code fails with the error output as the message. The table of
			// contents read back appears in that output as lines with a tag, two numbers and the
			// flags None, and all five tags must appear in this order.
			Assert.True(run.exitCode == 0, run.error);
			// The simulated controller keeps no device log, so that section is left out; the build gives a code and a data area.
			Assert.Equal(new[] { "TAG_CALLSTACK", "TAG_MEMORYAREA", "TAG_MEMORYAREA", "TAG_MONITORINGCALL", "TAG_RAWSTACK" },
				System.Text.RegularExpressions.Regex.Matches(run.error, @"(TAG_\w+) \d+ \d+ None").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value));
		}

		[Fact]
		public void SwappingBinaryReader_ReadsMetadataAndNativeDataEachInItsByteOrder()
		{
			var bytes = new byte[] { 0x12, 0x34, 0x00, 0x00, 0x00, 0x01, 0x01, 0x00, 0x00, 0x00 };
			// With the flags true and false, metadata reads big-endian and native data
			// little-endian: 0x12 0x34 gives 0x1234, 00 00 00 01 gives 1 as metadata, and 01 00 00
			// 00 gives 1 as native.
			object reader = Activator.CreateInstance(Product.GetType("PELTELOR.ElreVia.CoreDump.SwappingBinaryReader"), BindingFlags.Instance | BindingFlags.NonPublic, null,
				new object[] { new BinaryReader(new MemoryStream(bytes)), true, false }, null);
			// Each call invokes a non-public parameterless method, so the three reads consume the
			// ten bytes in order.
			Func<string, object> read = m => reader.GetType().GetMethod(m, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(reader, null);

			Assert.Equal((ushort)0x1234, read("MetaReadUInt16"));
			Assert.Equal(1u, read("MetaReadUInt32"));
			Assert.Equal(1u, read("NativeReadUInt32"));
		}
	}
}
