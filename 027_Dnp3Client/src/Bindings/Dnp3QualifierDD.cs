/*
 * Splits Range and Count into 8-bit and 16-bit forms: the 8-bit form reuses the base value, the
 * 16-bit form adds one.
 */
using PELTELOR.ElreVia.Core;
using System;

namespace Dnp3.Client.Bindings
{
    public enum Dnp3QualifierDD
    {
        Range8Bits          = (int)Dnp3Qualifier.Range,
        Range16Bits         = (int)Dnp3Qualifier.Range + 1,
        All                 = (int)Dnp3Qualifier.All,
        Count8Bits          = (int)Dnp3Qualifier.Count,
        Count16Bits         = (int)Dnp3Qualifier.Count + 1
    }
}
