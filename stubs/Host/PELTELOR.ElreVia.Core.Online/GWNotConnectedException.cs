// Stands in for the host framework's GWNotConnectedException.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	[Serializable]
	public class GWNotConnectedException : Exception
	{
		public GWNotConnectedException()
		{
		}

		public GWNotConnectedException(string message)
			: base(message)
		{
		}
	}
}
