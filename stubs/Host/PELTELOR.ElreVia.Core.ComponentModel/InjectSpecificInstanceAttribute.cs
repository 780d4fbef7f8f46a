// Stands in for the host framework's InjectSpecificInstanceAttribute.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public class InjectSpecificInstanceAttribute : InjectionAttribute
	{
		public InjectSpecificInstanceAttribute(string stTypeGuid)
		{
			TypeGuid = new Guid(stTypeGuid);
		}

		public Guid TypeGuid { get; }
	}
}
