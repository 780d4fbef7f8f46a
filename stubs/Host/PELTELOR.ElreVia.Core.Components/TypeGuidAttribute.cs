// Stands in for the host framework's TypeGuidAttribute.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface | AttributeTargets.Enum, Inherited = false)]
	public class TypeGuidAttribute : Attribute
	{
		public TypeGuidAttribute(string stGuid)
		{
			Guid = new Guid(stGuid);
		}

		public Guid Guid { get; }

		public static TypeGuidAttribute FromObject(object obj)
		{
			return FromType(obj.GetType());
		}

		public static TypeGuidAttribute FromType(Type type)
		{
			return (TypeGuidAttribute)GetCustomAttribute(type, typeof(TypeGuidAttribute), false);
		}
	}
}
