// Stands in for the host framework's base of the dependency-injection attributes.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public abstract class InjectionAttribute : Attribute
	{
		public bool Shared { get; set; }

		public bool Optional { get; set; }
	}
}
