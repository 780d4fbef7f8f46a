using System;

namespace PELTELOR.ElreVia.IPMCLI
{
	/// <summary>
	/// The installer's start: the exit code is the command's result.
	/// </summary>
	static class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			return IpmCliCommands.InnerMain(args);
		}
	}
}
