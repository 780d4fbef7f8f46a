// Stands in for the host framework's User32: the calls go to user32 (Windows only).
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.PInvoke
{
	public static class User32
	{
		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool WaitMessage();


		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool GetWindowRect(System.IntPtr hWnd, ref RECT lpRect);
	}
}
