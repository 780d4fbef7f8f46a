/*
 * Holds string constants that name structured types and their member fields. Each type name is
 * built as the TYPES_NAMESPACE prefix, a colon and a struct name. The member-name constants that
 * follow a type name are plain field names, not prefixed, so code can pair a qualified type with
 * its unqualified members. The groups cover offline object-dictionary object and sub-object info,
 * IO ranges, configurator options and parameter ranges.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
	public static class CANConfigTypes
	{
        /// <summary>
        /// Shared prefix for every qualified type name below, so changing it renames all the struct
        /// types at once.
        /// </summary>
        public const string TYPES_NAMESPACE = "localTypes";

        #region OD offline data
        /// <summary>
        /// Resolves to "localTypes:Struct_ODObjectInfo"; the four constants after it are member
        /// names of this struct.
        /// </summary>
        public const string OD_OFFLINE_OBJECT_PARAM_TYPE        = TYPES_NAMESPACE + ":" + "Struct_ODObjectInfo";
        public const string OD_OFFLINE_OBJECT_PARAM_INDEX       = "Index";
        public const string OD_OFFLINE_OBJECT_PARAM_OBJECTTYPE  = "ObjectType";
        public const string OD_OFFLINE_OBJECT_PARAM_OBJECTOWNER = "ObjectOwner";
        public const string OD_OFFLINE_OBJECT_PARAM_OBJECTFLAGS = "ObjectFlags";
        public const string OD_OFFLINE_SUBOBJECT_PARAM_TYPE         = TYPES_NAMESPACE + ":" + "Struct_ODSubObjectInfo";
        /// <summary>
        /// Several member names such as Index, ObjectType, ObjectOwner and ObjectFlags repeat the
        /// object struct's strings, so the two structs share those field names.
        /// </summary>
        public const string OD_OFFLINE_SUBOBJECT_PARAM_INDEX        = "Index";
        public const string OD_OFFLINE_SUBOBJECT_PARAM_SUBINDEX     = "SubIndex";
        public const string OD_OFFLINE_SUBOBJECT_PARAM_PDOMAPPING   = "PDOMapping";
        public const string OD_OFFLINE_SUBOBJECT_PARAM_OBJECTTYPE   = "ObjectType";
        public const string OD_OFFLINE_SUBOBJECT_PARAM_DEFAULTVALUE = "DefaultValue";
        public const string OD_OFFLINE_SUBOBJECT_PARAM_MINVALUE     = "MinValue";
        public const string OD_OFFLINE_SUBOBJECT_PARAM_MAXVALUE     = "MaxValue";
        public const string OD_OFFLINE_SUBOBJECT_PARAM_IECVAR       = "IECVariable";
        public const string OD_OFFLINE_SUBOBJECT_PARAM_ACCESSTYPE   = "AccessType";
        public const string OD_OFFLINE_SUBOBJECT_PARAM_OBJECTOWNER  = "ObjectOwner";
        public const string OD_OFFLINE_SUBOBJECT_PARAM_OBJECTFLAGS  = "ObjectFlags";
        #endregion

        #region IORange
        /// <summary>
        /// IO range struct; ForceNewPDO is the only member this struct has that the parameter range
        /// struct lacks.
        /// </summary>
        public const string IORANGE_TYPE = TYPES_NAMESPACE + ":" + "Struct_IoRange";
        public const string STRUCT_IORANGE_RANGENAME = "RangeName";
        public const string STRUCT_IORANGE_DATATYPE = "DataType";
        public const string STRUCT_IORANGE_ODINDEX = "ODIndex";
        public const string STRUCT_IORANGE_COUNT = "Count";
        public const string STRUCT_IORANGE_FORCENEWPDO = "ForceNewPDO";
        #endregion

        /// <summary>
        /// Only a qualified type name is given for this struct; no member-name constants are
        /// declared for it here.
        /// </summary>
        public const string STRUCT_CONFIGURATOROPTIONS_TYPE = TYPES_NAMESPACE + ":" + "Struct_ConfiguratorOptions";
        #region ParameterRange
        /// <summary>
        /// Its member names match the first four IO range members exactly.
        /// </summary>
        public const string PARAMRANGE_TYPE = TYPES_NAMESPACE + ":" + "Struct_ParameterRange";
        public const string STRUCT_PARAMETERRANGE_RANGENAME = "RangeName";
        public const string STRUCT_PARAMETERRANGE_DATATYPE = "DataType";
        public const string STRUCT_PARAMETERRANGE_ODINDEX = "ODIndex";
        public const string STRUCT_PARAMETERRANGE_COUNT = "Count";
        #endregion
	}
}
