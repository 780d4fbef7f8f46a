// Stands in for the host framework's GWException.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	[Serializable]
	public class GWException : Exception
	{
		public GWException(string message)
			: base(message)
		{
		}
	}
}
