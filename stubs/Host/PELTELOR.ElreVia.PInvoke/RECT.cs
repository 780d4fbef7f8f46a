// Stands in for the host framework's RECT: the Win32 rectangle that User32 fills.
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.PInvoke
{
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}
}
