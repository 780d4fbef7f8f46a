// Stands in for the host framework's CancelledByUserException.
using System;

namespace PELTELOR.ElreVia.Core
{
	public class CancelledByUserException : Exception
	{
		public CancelledByUserException()
			: base("The operation has been cancelled by the user.")
		{
		}
	}
}
