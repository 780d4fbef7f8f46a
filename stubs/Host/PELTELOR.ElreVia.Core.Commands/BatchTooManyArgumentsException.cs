// Stands in for the host framework's BatchTooManyArgumentsException.
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
	public class BatchTooManyArgumentsException : Exception
	{
		public BatchTooManyArgumentsException(string[] batchCommand, int? nActual, int? nExpected)
			: base(string.Format("The command '{0}' got {1} arguments and expects {2}.", string.Join(".", batchCommand), nActual, nExpected))
		{
			BatchCommand = batchCommand;
		}

		public string[] BatchCommand { get; }
	}
}
