/*
 * Errors about one entry in a PDO's mapping: either the mapped object is unknown, or the mapping
 * does not match the required granularity. Both always report error severity. Both add the mapped
 * index and subindex, plus the index and subindex of the entry's PDOMappingObj, to the text from
 * PDOErrorBase.
 */
using System;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Errors.PDOErrors
{
    public class PDOErrorUnknownMappingObject : PDOErrorBase
    {
        public PDOErrorUnknownMappingObject(
            int nProjectHandle,
            Guid objectGuid,
            PDOObject pdo,
            PDOMappingEntry mapping)
            : base(nProjectHandle, objectGuid, pdo)
        {
            Mapping = mapping;
        }
        public PDOMappingEntry Mapping { get; set; }
        /// <summary>
        /// Returns the entry's PDOMappingObj, or null when no mapping entry is set.
        /// </summary>
        public override IODObject AffectedObject
        {
            get
            {
                return Mapping?.PDOMappingObj;
            }
        }
        /// <summary>
        /// Reads Mapping and its PDOMappingObj directly, so both must be set when the text is
        /// requested.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text + string.Format(Strings.CompilePDOUnkownMappingObject, 
                    Mapping.uiMappedIndex,
                    Mapping.byMappedSubIdx,
                    Mapping.PDOMappingObj.Index,
                    Mapping.PDOMappingObj.SubIndex);
            }
        }
        public override Severity Severity
        {
            get { return Severity.Error; }
        }
    }

    public class PDOErrorWrongMappingGranularity : PDOErrorBase
    {
        public PDOErrorWrongMappingGranularity(
            int nProjectHandle,
            Guid objectGuid,
            PDOObject pdo,
            PDOMappingEntry mapping)
            : base(nProjectHandle, objectGuid, pdo)
        {
            Mapping = mapping;
        }
        public PDOMappingEntry Mapping { get; set; }
        /// <summary>
        /// Same target as in the unknown-object error: the entry's PDOMappingObj, or null when
        /// there is no entry.
        /// </summary>
        public override IODObject AffectedObject
        {
            get
            {
                return Mapping?.PDOMappingObj;
            }
        }
        public override string Text
        {
            get
            {
                return base.Text + string.Format(Strings.CompilePDOWrongMappingGranularity,
                    Mapping.uiMappedIndex,
                    Mapping.byMappedSubIdx,
                    Mapping.PDOMappingObj.Index,
                    Mapping.PDOMappingObj.SubIndex);
            }
        }
        public override Severity Severity
        {
            get { return Severity.Error; }
        }
    }
}
