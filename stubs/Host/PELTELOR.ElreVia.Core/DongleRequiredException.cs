// Stands in for the host framework's DongleRequiredException: the project is encrypted for a dongle that is not present.
using System;

namespace PELTELOR.ElreVia.Core
{
	public class DongleRequiredException : Exception
	{
		public DongleRequiredException(string stMessage, object dongleEncryption)
			: base(stMessage)
		{
			DongleEncryption = dongleEncryption;
		}

		public object DongleEncryption { get; }
	}
}
