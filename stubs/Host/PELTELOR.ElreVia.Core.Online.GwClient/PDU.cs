// Stands in for the host framework's PDU: a block of bytes sent to or received from a device.
using System;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
	public struct PDU
	{
		public IntPtr data;

		public uint nCount;
	}
}
