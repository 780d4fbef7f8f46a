// Stands in for the host framework's Kernel32: the console calls go to kernel32 on Windows; elsewhere a process already shares its parent's console and its standard handles are the file descriptors 0, 1 and 2.
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace PELTELOR.ElreVia.PInvoke
{
	public static class Kernel32
	{
		private static bool IsWindows
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
		}

		public static SafeFileHandle GetStdHandle(StdHandleType nStdHandle)
		{
			if (IsWindows)
				return new SafeFileHandle(NativeGetStdHandle((int)nStdHandle), false);
			return new SafeFileHandle(new IntPtr((int)StdHandleType.STD_INPUT_HANDLE - (int)nStdHandle), false);
		}

		public static bool AttachConsole(int dwProcessId)
		{
			return !IsWindows || NativeAttachConsole(dwProcessId);
		}

		public static bool SetStdHandle(StdHandleType nStdHandle, SafeFileHandle hHandle)
		{
			return !IsWindows || NativeSetStdHandle((int)nStdHandle, hHandle.DangerousGetHandle());
		}

		[DllImport("kernel32.dll", EntryPoint = "GetStdHandle", SetLastError = true)]
		private static extern IntPtr NativeGetStdHandle(int nStdHandle);

		[DllImport("kernel32.dll", EntryPoint = "AttachConsole", SetLastError = true)]
		private static extern bool NativeAttachConsole(int dwProcessId);

		[DllImport("kernel32.dll", EntryPoint = "SetStdHandle", SetLastError = true)]
		private static extern bool NativeSetStdHandle(int nStdHandle, IntPtr hHandle);
	}
}
