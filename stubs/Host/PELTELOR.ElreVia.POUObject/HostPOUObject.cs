// Stands in for the host framework's POU object (the POU plug-in and its declaration parser are not in the repository): it holds the
// declaration text and the implementation language's factory guid it was created with.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.POUObject
{
	public class HostPOUObject : HostObject, IPOUObject
	{
		public string DeclarationText { get; set; }

		public Guid ImplementationFactoryGuid { get; set; }

		public PELTELOR.ElreVia.VarDeclObject.IInterface Interface => null;

		public PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation { get; set; }
	}
}
