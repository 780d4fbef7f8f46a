/*
 * Data-free marker attribute for classes; only its presence carries meaning.
 */
using System;

namespace DeviceBinding
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DontLoadBitSubelementMappingAttribute : Attribute
    {
    }
}
