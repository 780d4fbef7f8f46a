/*
 * Maps IEC 61850 attribute type names to target variable type names. A fixed table pairs each
 * target name with a set of source type names. GetVariableType scans that table for the set
 * containing the requested name and returns the set's key. A name found in no set gives an empty
 * string.
 */
namespace MMS.Client.Types
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ConstraintType
    {
        /// <summary>
        /// The key is the target type name, and the value is the set of source names that map to
        /// it. Each source name appears in exactly one set. The collection initializer calls Add,
        /// so a repeated key throws when an instance is built. This matters because the last key
        /// comes from Iec61850Types.NotSupported at run time and must differ from all the others.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> _constraint = new Dictionary<string, HashSet<string>>
        {
            { "STRING", CreateHashSet(Iec61850Types.Currency, Iec61850Types.EntryID, Iec61850Types.ObjRef, Iec61850Types.Octet64, Iec61850Types.PhyComAddrAddr) },
            { "STRING(64)", CreateHashSet(Iec61850Types.VisString64) },
            { "STRING(129)", CreateHashSet(Iec61850Types.VisString129) },
            { "STRING(255)", CreateHashSet(Iec61850Types.VisString255) },
            { "STRING(32)", CreateHashSet(Iec61850Types.VisString32) },
            { "STRING(65)", CreateHashSet(Iec61850Types.VisString65) },
            { "BIT", CreateHashSet(Iec61850Types.Check) },
            { "BYTE", CreateHashSet(Iec61850Types.OptFlds, Iec61850Types.TrgOps) },
            { "SINT", CreateHashSet(Iec61850Types.Enum, Iec61850Types.OriginatorCategoryKind, Iec61850Types.SIUnitKind, Iec61850Types.MultiplierKind, Iec61850Types.IecInt8, Iec61850Types.Tcmd) },
            { "USINT", CreateHashSet(Iec61850Types.INT8U, Iec61850Types.PhyComAddrPRIORITY) },
            { "BOOL", CreateHashSet(Iec61850Types.Bool) },
            { "WORD", CreateHashSet(Iec61850Types.PhyComAddrAPPID) },
            { "INT", CreateHashSet(Iec61850Types.IecInt16) },
            { "DINT", CreateHashSet(Iec61850Types.IecInt32) },
            { "LINT", CreateHashSet(Iec61850Types.IecInt64) },
            { "UINT", CreateHashSet(Iec61850Types.INT16U, Iec61850Types.PhyComAddrVID) },
            { "UDINT", CreateHashSet(Iec61850Types.INT24U, Iec61850Types.INT32U, Iec61850Types.ControlOutputKind) },
            { "REAL", CreateHashSet(Iec61850Types.IecFLOAT32) },
            { "LREAL", CreateHashSet(Iec61850Types.IecFLOAT64) },
            { "WSTRING", CreateHashSet(Iec61850Types.Unicode255) },
            { "TIME", CreateHashSet(Iec61850Types.EntryTime) },
            { "DATE_AND_TIME", CreateHashSet(Iec61850Types.Timestamp) },
            { "LibDataTypes.DBP", CreateHashSet(Iec61850Types.Dbpos) },
            { "LibDataTypes.QUALITY", CreateHashSet(Iec61850Types.Quality) },
            { Iec61850Types.NotSupported, CreateHashSet(Iec61850Types.IecInt24, Iec61850Types.IecInt128) },
        };

        /// <summary>
        /// Returns the same dictionary instance, not a copy. Anything a caller adds or changes here
        /// affects later GetVariableType calls on this object.
        /// </summary>
        public Dictionary<string, HashSet<string>> Constraint => this._constraint;

        /// <summary>
        /// This is a linear scan over the keys. Because no source name is in two sets, the result
        /// does not depend on enumeration order. For example, "int32" is found in the set under
        /// DINT, so DINT is returned. "INT24" returns the NotSupported key, which is distinct from
        /// the empty string returned for unlisted names.
        /// </summary>
        public string GetVariableType(string dataAttributeType)
        {
            foreach (var kvp in this.Constraint)
            {
                if (kvp.Value.Contains(dataAttributeType))
                {
                    return kvp.Key;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Every set uses OrdinalIgnoreCase, so Contains matches regardless of letter case and
        /// without culture rules.
        /// </summary>
        private static HashSet<string> CreateHashSet(params string[] types)
        {
            return new HashSet<string>(types, StringComparer.OrdinalIgnoreCase);
        }
    }
}
