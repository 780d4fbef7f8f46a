// Stands in for the host framework's AccessRight.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	[Flags]
	public enum AccessRight
	{
		None = 0,

		Read = 1,

		Write = 2,

		ReadWrite = Read | Write,
		Readwrite = ReadWrite,
		WriteOffline = 4,

		read = Read,

		write = Write,

		/// <summary>Read and written by the user in the editor.</summary>
		user = ReadWrite,

		notvisible = None,

		R = Read,

		ALL = ReadWrite,
		ReadOnly = Read,
		NoAccess = None,
		ReadWriteOnline = ReadWrite | 8
	}
}
