/*
 * Defines the enums that describe object dictionary entries: access flags, object types, owners,
 * access types, data types, property keys and conflict kinds. The two Flags enums combine bit
 * values, while the others use explicit codes with gaps or aliases that must be kept as they are
 * when values are stored or compared.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
	/// <summary>
	/// Bit flags: READ_ACCESS with WRITE_ACCESS gives 0x03, and NO_ACCESS is the empty set 0.
	/// </summary>
	[Flags]
	public enum ObjectProperties { NO_ACCESS = 0x00, READ_ACCESS = 0x01, WRITE_ACCESS = 0x02, FORMULA = 0x04, EXTERNAL_MEMORY = 0x08, REFUSE_SDO_ACCESS = 0x10 };
	
	/// <summary>
	/// The codes are not contiguous: 0x01, 0x03 and 0x04 have no member.
	/// </summary>
	public enum ObjectTypes 
    { 
        NULL = 0x00, 
        DOMAIN = 0x02, 
        DEFTYPE = 0x05, 
        DEFSTRUCT = 0x06, 
        VAR = 0x007, 
        ARRAY = 0x08, 
        RECORD = 0x09 
    };
	
	/// <summary>
	/// Implicit values 0 to 5 in declaration order, with EDS as 0; Unknown is UNSPECIFIED.
	/// </summary>
	public enum ObjectOwner { EDS, IORange, SDORange, User, SafeIORange, UNSPECIFIED, Unknown = UNSPECIFIED };

	/// <summary>
	/// REFUSE_WRITE and REFUSE_READ can be combined to 0x03; no member names the empty value 0.
	/// </summary>
	[Flags]
	public enum ObjectAccessTypes { REFUSE_WRITE = 0x01, REFUSE_READ = 0x02 };

	public enum AccessTypes 
    { 
        ACCESS_RO	= 0x00, 
        /// <summary>
        /// An alias with the same value 0 as ACCESS_RO, so the two cannot be told apart at run
        /// time.
        /// </summary>
        NoAccess	= ACCESS_RO,
        ACCESS_WO	= 0x01, 
        ACCESS_RW	= 0x02, 
        ACCESS_RWR	= 0x03,
        ACCESS_RWW	= 0x04, 
        ACCESS_CONST	= 0x05 
    };

	/// <summary>
	/// The codes skip 0x000E and 0x0017, so casting those numbers yields an unnamed value.
	/// </summary>
	public enum DataTypes 
    {
        BOOLEAN        = 0x0001, 
        INTEGER8       = 0x0002,
        INTEGER16      = 0x0003,
        INTEGER32      = 0x0004, 
        UNSIGNED8      = 0x0005,
        UNSIGNED16     = 0x0006,
        UNSIGNED32     = 0x0007,
        REAL32         = 0x0008,
        VISIBLE_STRING = 0x0009,
        OCTET_STRING   = 0x000A, 
        UNICODE_STRING = 0x000B,
        TIME_OF_DAY    = 0x000C,
        TIME_DIFFERENCE= 0x000D,
        DOMAIN         = 0x000F,
        INTEGER24      = 0x0010,
        REAL64         = 0x0011,
        INTEGER40      = 0x0012,
        INTEGER48      = 0x0013,
        INTEGER56      = 0x0014,
        INTEGER64      = 0x0015,
        UNSIGNED24     = 0x0016,
        UNSIGNED40     = 0x0018,
        UNSIGNED48     = 0x0019,
        UNSIGNED56     = 0x001A,
        UNSIGNED64     = 0x001B
    };

    /// <summary>
    /// Keys are explicit uint values 0 to 12, one per editable property.
    /// </summary>
    public enum ObjectPropertyKeys: uint
    {
        PARAMETER_NAME_KEY	= 0,
        INDEX_KEY			= 1,
        SUBINDEX_KEY		= 2,
        OBJECTTYPE_KEY		= 3,
        DATATYPE_KEY		= 4,
        DEFAULT_VALUE_KEY	= 5,
        MIN_VALUE_KEY		= 6,
        MAX_VALUE_KEY		= 7,
        ACCESSTYPE_KEY		= 8,
        PDOMAPPING_KEY		= 9,		
        REFUSE_WRITE_KEY	= 10,
        REFUSE_READ_KEY		= 11,
        SUBINDEX_COUNT_KEY  = 12
    }

    /// <summary>
    /// Implicit values 0 to 6 in declaration order.
    /// </summary>
    public enum Conflicts
    {
        DUPLICATE_OBJECT,
        SUBOBJECTS_DELETE_REQUEST,
        INVALID_VALUE,
        IORANGE_OBJECT,
        SDORANGE_OBJECT,
        MANDATORY_OBJECT,
        MISSING_MAPPED_OBJECTS
    }
}
