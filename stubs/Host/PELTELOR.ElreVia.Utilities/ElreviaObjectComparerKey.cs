// Stands in for the host framework's ElreviaObjectComparerKey: a dictionary key made of an object type and its embedded object types.
using System;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
	public class ElreviaObjectComparerKey : IEquatable<ElreviaObjectComparerKey>
	{
		private readonly Type _objectType;

		private readonly Type[] _embeddedObjectTypes;

		public ElreviaObjectComparerKey(Type objectType, Type[] embeddedObjectTypes)
		{
			_objectType = objectType;
			_embeddedObjectTypes = embeddedObjectTypes ?? new Type[0];
		}

		public bool Equals(ElreviaObjectComparerKey other)
		{
			return other != null && _objectType == other._objectType && _embeddedObjectTypes.SequenceEqual(other._embeddedObjectTypes);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as ElreviaObjectComparerKey);
		}

		public override int GetHashCode()
		{
			return _embeddedObjectTypes.Aggregate(_objectType == null ? 0 : _objectType.GetHashCode(), (hash, type) => hash * 31 + (type == null ? 0 : type.GetHashCode()));
		}
	}
}
