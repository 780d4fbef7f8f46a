// Stands in for the host framework's ExternalCallFailedException: an external call of an installation failed.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
	public class ExternalCallFailedException : Exception
	{
		public ExternalCallFailedException(string message, bool abortOnError)
			: base(message)
		{
			AbortOnError = abortOnError;
		}

		public bool AbortOnError { get; }
	}
}
