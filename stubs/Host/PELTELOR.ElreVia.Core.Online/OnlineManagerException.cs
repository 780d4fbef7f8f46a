// Stands in for the host framework's OnlineManagerException.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public class OnlineManagerException : Exception
	{
		public OnlineManagerException(string stMessage) : base(stMessage)
		{
		}
	}
}
