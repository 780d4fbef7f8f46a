// Stands in for the host framework's reference to a string of a string table: its namespace, identifier and default text.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostStringRef : IStringRef
	{
		public HostStringRef(string stNamespace, string stIdentifier, string stDefault)
		{
			Namespace = stNamespace;
			Identifier = stIdentifier;
			Default = stDefault;
		}

		public string Namespace { get; }

		public string Identifier { get; }

		public string Default { get; }
	}
}
