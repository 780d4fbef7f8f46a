using System;

namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// The tags of the sections of a core dump, as its table of contents names them.
	/// </summary>
	internal enum TOC_TAGS : uint
	{
		TAG_CALLSTACK = 1,
		TAG_DEVICELOG = 2,
		TAG_MEMORYAREA = 3,
		TAG_MONITORINGCALL = 4,
		TAG_RAWSTACK = 5
	}

	/// <summary>
	/// The flags of a section's entry in the table of contents.
	/// </summary>
	[Flags]
	internal enum TocEntryFlags : uint
	{
		None = 0,
		Incomplete = 1
	}

	/// <summary>
	/// How a device log entry's timestamp is to be read, as the runtime's log writes it.
	/// </summary>
	internal enum LOG_ELEMENT_TIMESTAMP_TYPE : byte
	{
		ELEM_TIMESTAMP_RELATIVE = 0,
		ELEM_TIMESTAMP_ABSOLUTE_1970 = 1,
		ELEM_TIMESTAMP_UTC = 2,
		ELEM_TIMESTAMP_LOCAL = 3,
		ELEM_TIMESTAMP_TICK = 4
	}

	/// <summary>
	/// The log classes of the runtime.
	/// </summary>
	internal enum RuntimeLogSeverity : uint
	{
		SEVERITY_INFO = 0x01,
		SEVERITY_WARNING = 0x02,
		SEVERITY_ERROR = 0x04,
		SEVERITY_EXCEPTION = 0x08,
		SEVERITY_DEBUG = 0x10,
		SEVERITY_LOGGING_ERROR = 0x80
	}

	/// <summary>
	/// The memory of one call stack frame.
	/// </summary>
	internal class RawStackFrame
	{
		internal RawStackFrame(ulong pointer, byte[] data)
		{
			Pointer = pointer;
			Data = data;
		}

		internal ulong Pointer { get; }

		internal byte[] Data { get; }

		internal uint Size => (uint)Data.Length;
	}
}
