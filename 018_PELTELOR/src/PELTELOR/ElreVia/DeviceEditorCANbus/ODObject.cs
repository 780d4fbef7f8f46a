/*
 * Holds one object-dictionary entry as it appears in an EDS file, keeping its value, default and
 * limits as text and offering typed views of them. eDataType turns the type text into a TypeClass,
 * and its setter writes both the text and uiBitSize. The Get*Value, Get*DefaultValue and Get*Limit
 * methods parse their string through the IEC converter and return the caller's fallback on blank
 * or unparsable text. The access-type text and the read-only and writable flags are all derived
 * from eAccessRights. Clone makes a shallow copy, so the copies share ReferenceSDO and
 * ExtendedObjectInfo.
 */
using System;
using PELTELOR.ElreVia.EdsFiles;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    // Stores data objects uiType, uiName, uiValue in string representation as it is given in EDS file
    //
    public class ODObject : ICloneable
    {
        public UInt32 uiLine;
        public UInt32 uiIndex;
        public UInt16 usSubIndex;
        public UInt32 uiBitSize;
        public String sName;
        public String sGroupName;
        public String sValue;
        public String sDefault;
        public String sHighLimit;
        public String sLowLimit;
        public String sComment;
        public bool bAbortWhenError;
        public bool bJumpLineWhenError;
        public ODObject ReferenceSDO; // For Headers & Blocs refer to SDO declared in CFG File (OPTIONAL - only set for SDO type headers)
        public UInt32 uiJumpLine;
        public bool bIsMappable;
        public ExtendedObject ExtendedObjectInfo;

        //uiType redundant value
        //
        public String sDataType
        {
            get;
            set;
        }

        public TypeClass eDataType
        {
            get
            {
                // Matching ignores case, so "dint" and "DINT" both give DInt; any text starting
                // with ARRAY, such as "ARRAY[0..3] OF INT", gives Array, and unknown text gives
                // None.
                switch (sDataType.ToUpperInvariant())
                {
                    case "BIT":
                        return TypeClass.Bit;
                    case "SINT":
                        return TypeClass.SInt;
                    case "INT":
                        return TypeClass.Int;
                    case "LINT":
                        return TypeClass.LInt;
                    case "DINT":
                        return TypeClass.DInt;
                    case "USINT":
                        return TypeClass.USInt;
                    case "UINT":
                        return TypeClass.UInt;
                    case "UDINT":
                        return TypeClass.UDInt;
                    case "LWORD":
                        return TypeClass.LWord;
                    case "ULINT":
                        return TypeClass.ULInt;
                    case "REAL":
                        return TypeClass.Real;
                    case "LREAL":
                        return TypeClass.LReal;
                    case "TIME_OF_DAY":
                        return TypeClass.TimeOfDay;
                    default:
                        return sDataType.ToUpperInvariant().StartsWith("ARRAY") ? TypeClass.Array : TypeClass.None;
                }                
            }

            set
            {
                // Each scalar case sets the type text and the bit width together so the two stay
                // consistent, e.g. DInt gives "DINT" and 32 bits. Array writes only the bare text
                // "ARRAY" and leaves uiBitSize unchanged, and None, or any other value without a
                // case, changes nothing.
                switch (value)
                {
                    case TypeClass.Bit:
                        this.sDataType = "BIT";
                        this.uiBitSize = 1;
                        break;
                    case TypeClass.SInt:
                        this.sDataType = "SINT";
                        this.uiBitSize = 8;
                        break;
                    case TypeClass.Int:
                        this.sDataType = "INT";
                        this.uiBitSize = 16;
                        break;
                    case TypeClass.LInt:
                        this.sDataType = "LINT";
                        this.uiBitSize = 64;
                        break;
                    case TypeClass.DInt:
                        this.sDataType = "DINT";
                        this.uiBitSize = 32;
                        break;
                    case TypeClass.USInt:
                        this.sDataType = "USINT";
                        this.uiBitSize = 8;
                        break;
                    case TypeClass.UInt:
                        this.sDataType = "UINT";
                        this.uiBitSize = 16;
                        break;
                    case TypeClass.UDInt:
                        this.sDataType = "UDINT";
                        this.uiBitSize = 32;
                        break;
                    case TypeClass.LWord:
                        this.sDataType = "LWORD";
                        this.uiBitSize = 64;
                        break;
                    case TypeClass.ULInt:
                        this.sDataType = "ULINT";
                        this.uiBitSize = 64;
                        break;
                    case TypeClass.Real:
                        this.sDataType = "REAL";
                        this.uiBitSize = 32;
                        break;
                    case TypeClass.LReal:
                        this.sDataType = "LREAL";
                        this.uiBitSize = 64;
                        break;
                    case TypeClass.TimeOfDay:
                        this.sDataType = "TIME_OF_DAY";
                        this.uiBitSize = 48;
                        break;
                    case TypeClass.Array:
                        this.sDataType = "ARRAY";
                        break;
                }
            }
        }

        // indication whether the type of the object is a signed type
        public bool IsSignedType
        {
            get
            {
                // Only the four signed integer kinds count; Real and LReal are not in the list, so
                // they return false here.
                if ((eDataType == TypeClass.SInt) || 
                    (eDataType == TypeClass.Int) ||
                    (eDataType == TypeClass.DInt) ||
                    (eDataType == TypeClass.LInt))
                {
                    return true;
                }
                return false;
            }
        }

        private static UInt32 GetUint(string s, UInt32 uiDefault)
        {
            // Null, empty or whitespace-only text returns the fallback without calling the
            // converter.
            if (string.IsNullOrWhiteSpace(s))
                return uiDefault;

            try
            {

                object value;
                PELTELOR.ElreVia.Core.LanguageModel.TypeClass type;

                // Upper-casing first means both "0x" and "0X" prefixes are caught, e.g. "0x1a"
                // becomes "0X1A" and then "16#1A", the IEC hex literal form that the converter
                // parses.
                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(s.ToUpperInvariant().Replace("0X", "16#"), out value, out type);

                // If the parsed number is negative or above UInt32.MaxValue, Convert throws and
                // the catch returns the fallback instead.
                return Convert.ToUInt32(value);
            }
            catch
            {
                // Any failure, whether in parsing or in conversion, yields the fallback, so a
                // caller cannot tell bad text from a stored value that equals the fallback.
                return uiDefault;
            }

        }

        /// <summary>
        /// Same steps as GetUint but with a signed result; if the converter yields a number above
        /// Int32.MaxValue, Convert.ToInt32 throws and iDefault is returned, so the value is not
        /// wrapped to a negative number.
        /// </summary>
        private static Int32 GetInt(string s, Int32 iDefault)
        {
            if (string.IsNullOrWhiteSpace(s))
                return iDefault;


            try
            {
                object value;
                PELTELOR.ElreVia.Core.LanguageModel.TypeClass type;

                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(s.ToUpperInvariant().Replace("0X", "16#"), out value,out type);

                return Convert.ToInt32(value);
            }
            catch
            {
                return iDefault;
            }

        }

        //provide access to the sValue variable as Int32 or return the default value
        //
        public Int32 GetIntValue(Int32 iDefault)        
        {
            // Parses sValue, the current value, rather than sDefault or the limits.
            return GetInt(this.sValue, iDefault);

        }
        public UInt32 GetUintValue(UInt32 uiDefault)
        {

            return GetUint(this.sValue, uiDefault);

        }

        //provide access to the sDefault variable as Int32 or return the default value
        //
        public Int32 GetIntDefaultValue(Int32 iDefault)
        {
            return GetInt(this.sDefault, iDefault);

        }

        /// <summary>
        /// Unlike its siblings, this one has an optional fallback of 0, so callers may omit it.
        /// </summary>
        public UInt32 GetUintDefaultValue(UInt32 uiDefault = 0)
        {
            return GetUint(this.sDefault, uiDefault);
        }

        //provide access to the sHighLimit variable as Int32 or return the default value
        //
        public Int32 GetIntHighLimit(Int32 iDefault)
        {
            return GetInt(this.sHighLimit, iDefault);

        }

        public UInt32 GetUintHighLimit(UInt32 uiDefault)
        {
            // sHighLimit is never set by the constructor and starts as null, which GetUint treats
            // as blank, so the fallback is returned until a limit is assigned.
            return GetUint(this.sHighLimit, uiDefault);
        }

        //provide access to the sLowLimit variable as Int32 or return the default value
        //
        public Int32 GetIntLowLimit(Int32 iDefault)
        {
            return GetInt(this.sLowLimit, iDefault);
        }

        public UInt32 GetUintLowLimit(UInt32 uiDefault)
        {
            // sLowLimit also starts as null, so the fallback is returned until a limit is
            // assigned.
            return GetUint(this.sLowLimit, uiDefault);
        }

        //provide access to the ExtendedObjectInfo variable 
        //
        public bool IsExtendedObject
        {
            get
            {
                // True only when the extended info exists and its ModuleInfo holds at least one
                // entry; a null ModuleInfo or an empty one both give false.
                return ((ExtendedObjectInfo != null) && ( ExtendedObjectInfo.ModuleInfo != null) && (ExtendedObjectInfo.ModuleInfo.Count > 0));
            }

        }

        public String sAccessType
        {
            get
            {
                // Maps each access right to its short text code; any value without a case falls
                // back to "RO", the same text as ReadOnly.
                switch (eAccessRights)
                {
                    case AccessType.Const:
                        return "CONST";

                    case AccessType.ReadOnly:
                        return "RO";

                    case AccessType.ReadWrite:
                        return "RW";

                    case AccessType.ReadWriteOnReset:
                        return "RWR";

                    case AccessType.ReadWriteOnWrite:
                        return "RWW";

                    case AccessType.WriteOnly:
                        return "WO";

                    default:
                        return "RO";
                }
            }
        }

        /// <summary>
        /// indicates whether the object's access rights are read only
        /// </summary>
        public bool bReadOnly
        {
            get
            {
                // Const counts as read-only along with ReadOnly, so bIsWritable is true for
                // ReadWrite, ReadWriteOnReset, ReadWriteOnWrite and WriteOnly.
                return eAccessRights == AccessType.Const ||  eAccessRights == AccessType.ReadOnly;
            }
        }

        /// <summary>
        /// indicates whether the object's access rights are not read only
        /// </summary>
        public bool bIsWritable
        {
            get
            {
                return bReadOnly == false;
            }
        }
        
        

        public AccessType eAccessRights;
        public SDOType eSDOType;
        public ODObject()
        {
            // Access rights default to ReadWrite and the SDO type to UNDEFINED. sGroupName,
            // sHighLimit and sLowLimit are left null, unlike the other strings, which start empty.
            this.uiLine = 0;
            this.uiIndex = 0;
            this.usSubIndex = 0;
            this.uiBitSize = 0;
            this.sName = "";
            this.sDataType = "";
            this.sValue = "";
            this.sDefault = "";
            this.sComment = "";
            this.bAbortWhenError = false;
            this.bJumpLineWhenError = false;
            this.uiJumpLine = 0;
            this.eAccessRights = AccessType.ReadWrite;
            this.bIsMappable = false;
            this.ExtendedObjectInfo = null;
            this.eSDOType = SDOType.UNDEFINED;
            this.ReferenceSDO = null;
        }
        public object Clone()
        {
            // MemberwiseClone copies value fields and string references, but ReferenceSDO and
            // ExtendedObjectInfo still point to the same objects, so a change made inside either
            // of them through one copy shows in the other.
            return MemberwiseClone();
        }
    }
    

}
