/*
 * Data-free marker attribute for classes; its presence alone carries meaning.
 */
using System;

namespace DeviceBinding.Verifiers
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class NoVerifyAttribute : Attribute
    {
    }
}
