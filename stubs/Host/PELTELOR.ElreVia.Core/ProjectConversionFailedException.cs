// Stands in for the host framework's ProjectConversionFailedException.
using System;

namespace PELTELOR.ElreVia.Core
{
	public class ProjectConversionFailedException : Exception
	{
		public ProjectConversionFailedException(string stMessage, bool bPartially)
			: base(stMessage)
		{
			Partially = bPartially;
		}

		public bool Partially { get; }
	}
}
