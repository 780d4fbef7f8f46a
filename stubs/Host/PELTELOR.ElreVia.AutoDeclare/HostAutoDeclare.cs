// Stands in for the host framework's result of an automatic declaration: the name declared, as it was asked for.
using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
	public class HostAutoDeclare : IAutoDeclare5
	{
		public HostAutoDeclare(string stName)
		{
			Name = stName;
			OriginalName = stName;
		}

		public string Name { get; }

		public string OriginalName { get; }
	}
}
