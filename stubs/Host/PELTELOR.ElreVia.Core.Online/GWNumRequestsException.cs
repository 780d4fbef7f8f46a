// Stands in for the host framework's GWNumRequestsException.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public class GWNumRequestsException : Exception
	{
		public GWNumRequestsException()
		{
		}

		public GWNumRequestsException(string stMessage)
			: base(stMessage)
		{
		}
	}
}
