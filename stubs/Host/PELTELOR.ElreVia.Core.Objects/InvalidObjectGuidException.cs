// Stands in for the host framework's InvalidObjectGuidException.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class InvalidObjectGuidException : ArgumentException
	{
		public InvalidObjectGuidException(string message)
			: base(message)
		{
		}
	}
}
