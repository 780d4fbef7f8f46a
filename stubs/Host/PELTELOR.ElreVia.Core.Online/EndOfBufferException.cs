// Stands in for the host framework's EndOfBufferException.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public class EndOfBufferException : Exception
	{
		public EndOfBufferException()
		{
		}

		public EndOfBufferException(string stMessage)
			: base(stMessage)
		{
		}
	}
}
