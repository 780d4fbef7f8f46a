// Stands in for the host framework's BatchWrongArgumentTypeException.
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
	public class BatchWrongArgumentTypeException : Exception
	{
		public BatchWrongArgumentTypeException(string[] batchCommand, int nArgumentIndex, string stExpectedType)
			: base(string.Format("Argument {1} of the command '{0}' is not of type {2}.", string.Join(".", batchCommand), nArgumentIndex, stExpectedType))
		{
			BatchCommand = batchCommand;
			ArgumentIndex = nArgumentIndex;
		}

		public string[] BatchCommand { get; }

		public int ArgumentIndex { get; }
	}
}
