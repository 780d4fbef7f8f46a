// Stands in for the host framework's IEngine9.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface IEngine9 : IEngine7
	{
		ICommandLineManager CommandLineManager { get; }

		ITemporaryFileService TemporaryFileService { get; }

		event EngineStateHandler Initialized;

		event EngineStateHandler Exiting;

		event Action ConsoleReady;
	}
}
