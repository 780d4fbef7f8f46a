/*
 * Class attribute holding a first id and a search range, both longs set by the constructor with no
 * public setters.
 */
using System;

namespace DeviceBinding
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class IOMappingBindAttribute : Attribute
    {
        public IOMappingBindAttribute(long firstId, long searchRange)
        {
            FirstId = firstId;
            SearchRange = searchRange;
        }

        public long FirstId { get; private set; }

        public long SearchRange { get; private set; }
    }
}
