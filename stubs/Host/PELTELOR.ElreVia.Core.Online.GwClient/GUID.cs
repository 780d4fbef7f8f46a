// Stands in for the host framework's GUID structure of the gateway client library.
using System;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
	public struct GUID
	{
		public Guid Value;

		public static implicit operator Guid(GUID guid)
		{
			return guid.Value;
		}
	}
}
