// Stands in for the host framework's LoadingRawDataException.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public class LoadingRawDataException : Exception
	{
		public LoadingRawDataException(string stMessage, VarRefState state)
			: base(stMessage)
		{
			State = state;
		}

		public VarRefState State { get; }
	}
}
