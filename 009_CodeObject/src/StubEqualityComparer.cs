using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace CodeObject
{
    /// <summary>
    /// Two stubs are equal when they name the same object in the same project; the name and the
    /// parent are not compared.
    /// </summary>
    public class StubEqualityComparer : IEqualityComparer<IMetaObjectStub>
    {
        public bool Equals(IMetaObjectStub x, IMetaObjectStub y)
        {
            // Two nulls count as equal, which matches GetHashCode returning 0 for null.
            if (x == null && y == null) // both are null
                return true;
            if (x == null) // x is null and y is not 
                return false;
            if (y == null) // y is null and x is not
                return false;
            // Compares only the two fields that GetHashCode also uses, so equal stubs always hash
            // alike.
            return x.ProjectHandle == y.ProjectHandle && x.ObjectGuid == y.ObjectGuid;
        }

        public int GetHashCode(IMetaObjectStub obj)
        {
            // unchecked lets the multiplications wrap on overflow instead of throwing when checked
            // arithmetic is enabled.
            unchecked
            {
                if (obj == null)
                    return 0;


                // Precedence is ((391 ^ h(project)) * 23) ^ h(guid), so both fields always affect
                // the hash.
                return ((17 * 23) ^ (obj.ProjectHandle).GetHashCode())
                            * 23
                            ^ (obj.ObjectGuid).GetHashCode(); // this amounts to the stubs' path / location
            }
        }
    }
}
