/*
 * Typed parameter values: each IParamType converts values to and from strings, and each
 * IParamValue points back to its type. The subtypes cover enums with named entries, bit sets with
 * names, integers and doubles with a min and max, and an unknown kind that holds a raw string.
 * Update returns a value of the same kind, so callers keep the returned object.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    [ReleasedInterface]
    public interface IEnumEntry
    {
        String Name { get; }
        String Desc { get; }
        Int16 Value { get; }
    }

    /// <summary>
    /// Picks the kind of text IParamType.Serialize produces, Exact or Display; DeSerialize takes no
    /// mode, and the text for each mode is up to the implementation.
    /// </summary>
    public enum SerializeMode 
    {
        [ReleasedEnumMember]
        Exact,
        [ReleasedEnumMember]
        Display
    };

    [ReleasedInterface]
    public interface IParamType
    {
        String Serialize(IParamValue val, SerializeMode mode);

        IParamValue DeSerialize(String s);
    }

    [ReleasedInterface]
    public interface IParamTypeEnum
        : IParamType
    {
        IEnumerable<IEnumEntry> GetValues();
    }

    [ReleasedInterface]
    public interface IParamTypeBitSet
        : IParamType
    {
        String[] GetNames();
    }

    [ReleasedInterface]
    public interface IParamValue
    {
        IParamType GetParamType();
    }

    [ReleasedInterface]
    public interface IParamValueEnum
        : IParamValue
    {
        /// <summary>
        /// Enum values are Int16, the same width as IEnumEntry.Value, so a value can be matched
        /// against the entries from GetValues.
        /// </summary>
        Int16 GetValue();

        IParamValueEnum Update(Int16 sNew);
    }

    [ReleasedInterface]
    public interface IParamValueBitSet
        : IParamValue
    {
        /// <summary>
        /// The bit set travels as an Int32, while its names come from IParamTypeBitSet.GetNames.
        /// </summary>
        Int32 GetValue();

        IParamValueBitSet Update(Int32 iNew);
    }

    [ReleasedInterface]
    public interface IParamTypeInteger
        : IParamType
    {
        Int64 GetMin();

        Int64 GetMax();
    }

    [ReleasedInterface]
    public interface IParamValueInteger
        : IParamValue
    {
        Int64 GetValue();

        IParamValueInteger Update(Int64 lNew);
    }

    [ReleasedInterface]
    public interface IParamTypeLReal
        : IParamType
    {
        Double GetMin();

        Double GetMax();
    }

    [ReleasedInterface]
    public interface IParamValueLReal
        : IParamValue
    {
        Double GetValue();

        IParamValueLReal Update(Double dNew);
    }

    [ReleasedInterface]
    public interface IParamValueUnknown
        : IParamValue
    {
        String GetValue();
    }
}
