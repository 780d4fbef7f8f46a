using System;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Describes an action or transition referenced by an SFC object.
	/// </summary>
	internal class SFCObjectReference : ISFCObjectReference
	{
		public string Name { get; set; }

		/// <summary>
		/// Stays Guid.Empty, with Embedded false, when no sub-object was found for the name.
		/// </summary>
		public Guid ObjectGuid { get; set; }

		public Guid OwnerObjectGuid { get; set; }

		public SFCReferencedObjectType RefType { get; set; }

		public ISFCAttribute Attribute { get; set; }

		/// <summary>
		/// Set for transition references; Step is set instead for action references.
		/// </summary>
		public ISFCTransition Transition { get; set; }

		public ISFCStep Step { get; set; }

		public bool Embedded { get; set; }
	}
}
