// Stands in for the host framework's DefaultDuplicationAttribute.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
	public class DefaultDuplicationAttribute : Attribute
	{
		public DefaultDuplicationAttribute()
			: this(DuplicationMethod.Reference)
		{
		}

		public DefaultDuplicationAttribute(DuplicationMethod method)
		{
			Method = method;
		}

		public DuplicationMethod Method { get; }
	}
}
