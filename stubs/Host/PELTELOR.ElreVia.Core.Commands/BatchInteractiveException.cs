// Stands in for the host framework's BatchInteractiveException.
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
	public class BatchInteractiveException : Exception
	{
		public BatchInteractiveException(string[] batchCommand)
			: base(string.Format("The command '{0}' can only run with the user interface.", string.Join(".", batchCommand)))
		{
			BatchCommand = batchCommand;
		}

		public string[] BatchCommand { get; }
	}
}
