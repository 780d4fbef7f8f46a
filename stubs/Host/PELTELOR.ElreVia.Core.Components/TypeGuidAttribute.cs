// Stands in for the host framework's TypeGuidAttribute.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, Inherited = false)]
	public class TypeGuidAttribute : Attribute
	{
		public TypeGuidAttribute(string stGuid)
		{
			Guid = new Guid(stGuid);
		}

		public Guid Guid { get; }

		public static Guid FromObject(object obj)
		{
			return FromType(obj.GetType());
		}

		public static Guid FromType(Type type)
		{
			TypeGuidAttribute attr = (TypeGuidAttribute)GetCustomAttribute(type, typeof(TypeGuidAttribute), false);
			return attr != null ? attr.Guid : Guid.Empty;
		}
	}
}
