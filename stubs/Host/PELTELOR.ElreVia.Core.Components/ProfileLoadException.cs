// Stands in for the host framework's ProfileLoadException.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
	public class ProfileLoadException : Exception
	{
		public ProfileLoadException(string stMessage)
			: base(stMessage)
		{
		}
	}
}
