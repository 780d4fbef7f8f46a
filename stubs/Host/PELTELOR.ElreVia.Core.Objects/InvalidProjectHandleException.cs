// Stands in for the host framework's InvalidProjectHandleException.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class InvalidProjectHandleException : ArgumentException
	{
		public InvalidProjectHandleException(string message)
			: base(message)
		{
		}
	}
}
