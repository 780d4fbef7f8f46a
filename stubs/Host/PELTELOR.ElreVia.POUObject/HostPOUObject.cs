// Stands in for the host framework's POU object (the POU plug-in and its declaration parser are not in the repository): it holds the
// declaration text, the implementation language's factory guid it was created with and the id generator set on it.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.POUObject
{
	public class HostPOUObject : HostObject, IPOUObject
	{
		public string DeclarationText { get; set; }

		public Guid ImplementationFactoryGuid { get; set; }

		public PELTELOR.ElreVia.VarDeclObject.IInterface Interface => null;

		/// <summary>
		/// The generator that hands ids to the POU's embedded objects, as it is set on the stand-in.
		/// </summary>
		public new IUniqueIdGenerator UniqueIdGenerator { get; set; }

		public PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation { get; set; }
	}
}
