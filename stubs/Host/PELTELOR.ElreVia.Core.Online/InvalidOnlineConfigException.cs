// Stands in for the host framework's InvalidOnlineConfigException.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public class InvalidOnlineConfigException : Exception
	{
		public InvalidOnlineConfigException()
		{
		}

		public InvalidOnlineConfigException(string stMessage)
			: base(stMessage)
		{
		}
	}
}
