/*
 * Data-free marker attribute for properties; only its presence carries meaning.
 */
using System;

namespace DeviceBinding.Mappings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class QualityVerifierAttribute : Attribute
    {
        public QualityVerifierAttribute()
        {
        }
    }
}
