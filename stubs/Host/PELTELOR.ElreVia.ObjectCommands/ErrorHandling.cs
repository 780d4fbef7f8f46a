// Stands in for the host framework's ErrorHandling.
using System;

namespace PELTELOR.ElreVia.ObjectCommands
{
	public enum ErrorHandling
	{
		Default = 0,

		StopAtError = 0x01,

		StopAtWarning = 0x02,

		StopAtInfo = 0x04,

		DontDisplaySuccess = 0x08,

		SkipEmptyPouObjects = 0x10,
	}
}
