// Stands in for the host framework's IdentityComparer: it compares objects by reference, not by their own Equals.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PELTELOR.ElreVia.Utilities
{
	public sealed class IdentityComparer<T> : IEqualityComparer<T> where T : class
	{
		public static readonly IdentityComparer<T> Instance = new IdentityComparer<T>();

		private IdentityComparer()
		{
		}

		public bool Equals(T x, T y)
		{
			return ReferenceEquals(x, y);
		}

		public int GetHashCode(T obj)
		{
			return RuntimeHelpers.GetHashCode(obj);
		}
	}
}
