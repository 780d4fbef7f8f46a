// Stands in for the host framework's Severity: a flags value, so that a set of severities can filter messages.
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
	[Flags]
	public enum Severity
	{
		Error = 1, Warning = 2, Information = 4, Info = Information, Text = 8, FatalError = 16, Fatal = FatalError, Ignore = 32, Exception = 64,
		All = Error | Warning | Information | Text | FatalError | Ignore | Exception,
		Default = All,
		OnlyMessage = 0x80
	}
}
