// Stands in for the host framework's ProjectConcurrentlyInUseException.
using System;

namespace PELTELOR.ElreVia.Core
{
	public class ProjectConcurrentlyInUseException : Exception
	{
		public ProjectConcurrentlyInUseException(string stMessage, bool bHandled)
			: base(stMessage)
		{
			Handled = bHandled;
		}

		public bool Handled { get; }
	}
}
