// Stands in for the host framework's X509UsageException.
using System;

namespace PELTELOR.ElreVia.Core.Security
{
	public class X509UsageException : Exception
	{
		public X509UsageException(string stMessage)
			: base(stMessage)
		{
		}
	}
}
