// Stands in for the host framework's BatchExecutionException.
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
	public class BatchExecutionException : Exception
	{
		public BatchExecutionException(string[] batchCommand, string stMessage)
			: base(stMessage)
		{
			BatchCommand = batchCommand;
		}

		public string[] BatchCommand { get; }
	}
}
