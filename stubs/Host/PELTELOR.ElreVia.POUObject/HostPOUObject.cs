// Stands in for the host framework's POU object (the POU plug-in and its declaration parser are not in the repository): its
// declaration and implementation are text documents; it holds the implementation language's factory guid it was created with.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.POUObject
{
	[TypeGuid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}")]
	public class HostPOUObject : HostTextObject, IPOUObject
	{
		public HostPOUObject() : base(true, true)
		{
		}

		[DefaultSerialization("ImplementationFactoryGuid")]
		public Guid ImplementationFactoryGuid { get; set; }

		/// <summary>
		/// The generator that hands ids to the POU's embedded objects, as it is set on the stand-in.
		/// </summary>
		public new IUniqueIdGenerator UniqueIdGenerator
		{
			get { return base.UniqueIdGenerator; }
			set { SetUniqueIdGenerator(value); }
		}
	}
}
