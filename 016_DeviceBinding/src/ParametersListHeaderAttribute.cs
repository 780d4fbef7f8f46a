/*
 * Class attribute carrying one header id, set in the constructor and read-only afterwards.
 */
using System;

namespace DeviceBinding
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ParametersListHeaderAttribute : Attribute
    {
        public ParametersListHeaderAttribute(long headerId)
        {
            HeaderId = headerId;
        }
        public long HeaderId { get; private set; }
    }
}
