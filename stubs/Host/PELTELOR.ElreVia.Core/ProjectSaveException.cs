// Stands in for the host framework's ProjectSaveException.
using System;

namespace PELTELOR.ElreVia.Core
{
	public class ProjectSaveException : Exception
	{
		public ProjectSaveException(string stMessage)
			: base(stMessage)
		{
		}
	}
}
