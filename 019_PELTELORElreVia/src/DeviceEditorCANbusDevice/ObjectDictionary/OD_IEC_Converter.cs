/*
 * Turns a CAN object dictionary into IEC declaration strings: array types and per-element
 * initializers for its objects and sub-objects, plus array sizes for a 64-bit value image, PDO
 * contexts and heartbeat consumer contexts. GetIECDefinition is the single entry point. It first
 * builds one initializer per object, then walks the dictionary again to build a flat sub-object
 * list, counting values wider than four bytes as it goes. That count and the 64-bit defaults
 * collected during the walk size the LWORD arrays, and the PDO and heartbeat sizes are added last.
 * Every array type is written as ARRAY [0..n-1] in the slave's datatype namespace, and null is
 * returned when the dictionary yields no objects or no sub-objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    internal class OD_IEC_Converter
    {
        /// <summary>
        /// Enumerated for the object and sub-object arrays, and queried for PDO objects and object
        /// 0x1016.
        /// </summary>
        private readonly CANObjectDictionary _OD;
        /// <summary>
        /// Only DatatypeNamespace is read, as the prefix of every generated element type.
        /// </summary>
        private readonly CANSlaveParameter _slaveparams;

        public OD_IEC_Converter(CANSlaveParameter slaveparams, CANObjectDictionary OD)
        {
            this._slaveparams = slaveparams;
            this._OD = OD;
        }

        /// <summary>
        /// Order matters: the sub-object pass must run before the LWORD arrays are sized, because
        /// it produces both the slot count and the default list. An object that is neither
        /// structured nor simple throws InvalidOperationException out of this method. Fields not
        /// assigned here, such as the package type and values, stay null.
        /// </summary>
        public OD_IEC_Definition GetIECDefinition()
        {
            OD_IEC_Definition definition = new OD_IEC_Definition();
  
            //create the OD_OBJECT array
            GetArrayObjectDefinition(out definition.stObjectArray_Type, out definition.lObjectArray_Values);

            //check if definition data are available
            if (definition.lObjectArray_Values.Count <= 0)
                return null;

            //create the OD_Object array
            definition.stObjectFBArray_Type = "external:ARRAY [0..{0}] OF " + _slaveparams.DatatypeNamespace + "." + IECConstants.OBJECT_FB_TYPE;
            // The function-block array gets the same bounds as the data array, one block per
            // object; with 3 objects the type ends in ARRAY [0..2] OF <namespace>.OD_Object.
            definition.stObjectFBArray_Type = string.Format(definition.stObjectFBArray_Type, (definition.lObjectArray_Values.Count - 1));

            //create the OD_SUBOBJECT array
            uint uiLWORDObjects;
            // uiLWORDObjects counts every sub-object wider than four bytes, and the default list
            // gains a leading "0" as soon as such a sub-object appears.
            GetArraySubObjectDefinition(out definition.stSubObjectArray_Type, out definition.lSubObjectArray_Values, out uiLWORDObjects, out definition.lLWORDObjectDefaultDataImage_Values);
            
            //check if definition data are available
            if (definition.lSubObjectArray_Values.Count <= 0)
                return null;

            // With no wide values both LWORD type strings stay null, so no 64-bit image is
            // declared.
            if (uiLWORDObjects > 0)
            {
                //check if LWORD default values are available
                if (definition.lLWORDObjectDefaultDataImage_Values.Count > 0)
                {
                    //create the LWORDObjectDefalutValue array -> Only for initialization
                    definition.stLWORDObjectDefaultDataImage_Type = "std:ARRAY [0..{0}] OF LWORD";
                    // The default image holds the leading "0" plus one entry per non-zero 64-bit
                    // default, so two non-zero defaults give ARRAY [0..2] OF LWORD.
                    definition.stLWORDObjectDefaultDataImage_Type = string.Format(definition.stLWORDObjectDefaultDataImage_Type, (definition.lLWORDObjectDefaultDataImage_Values.Count - 1));
                }

                //create the LWORDObject array -> Runtime array
                definition.stLWORDObjectDataImage_Type = "std:ARRAY [0..{0}] OF LWORD";
                // The runtime image has one LWORD per wide sub-object, addressed by the xwData
                // slot written for each; four wide sub-objects give ARRAY [0..3] OF LWORD.
                definition.stLWORDObjectDataImage_Type = string.Format(definition.stLWORDObjectDataImage_Type, (uiLWORDObjects - 1));
            }

            //create the OD_Subobject array
            definition.stSubObjectFBArray_Type = "external:ARRAY [0..{0}] OF " + _slaveparams.DatatypeNamespace + "." + IECConstants.SUBOBJECT_FB_TYPE;
            // One sub-object block per entry of the flat sub-object list.
            definition.stSubObjectFBArray_Type = string.Format(definition.stSubObjectFBArray_Type, (definition.lSubObjectArray_Values.Count - 1));

            //set the context data
            SetPDOContextData(ref definition);

            //set the heartbeat consumer context data
            SetHeartbeatConsumerContextData(ref definition);

            return definition;
        }

        /// <summary>
        /// Produces one initializer per enumerated object, with the bound taken from ObjectCount,
        /// e.g. 5 objects give [0..4]. An empty dictionary leaves the type empty and the list
        /// empty, which makes GetIECDefinition return null.
        /// </summary>
        private void GetArrayObjectDefinition(out string stType, out List<string> lInitValues)
        {
            //set default values
            stType = string.Empty;
            int objectCount = _OD.ObjectCount;
            lInitValues = new List<string>();

            //check the OD objects number if equal zero
            if (objectCount > 0)
            {
                //create the type
                stType = "external:ARRAY [0..{0}] OF " + _slaveparams.DatatypeNamespace + "." + IECConstants.OBJECT_STRUCT_TYPE;
                stType = string.Format(stType, (objectCount - 1));

                //create the init values
                foreach (IODObject obj in _OD)
                {
                    lInitValues.Add(GetObjectIECValues(obj));
                }
            }
        }

        /// <summary>
        /// Flattens the dictionary: a structured object adds one entry per item in its
        /// SubObjectList and a simple object adds exactly one, so each object contributes as many
        /// entries as the bySubCnt that GetObjectIECValues writes for it. The LWORD counter and
        /// default list are passed by ref, so slot numbers and default positions keep rising across
        /// all objects.
        /// </summary>
        private void GetArraySubObjectDefinition(out string stType, out List<string> lInitValues, out uint uiLWORDObjects, out List<string> lLWORDInitValues)
        {
            //set default value
            uiLWORDObjects = 0;
            lInitValues = new List<string>();
            lLWORDInitValues = new List<string>();
            stType = "external:ARRAY [0..{0}] OF " + _slaveparams.DatatypeNamespace + "." + IECConstants.SUBOBJECT_STRUCT_TYPE;

            //iterate through the OD
            foreach (IODObject obj in _OD)
            {
                //check if object is an structored object
                if (obj as IStructuredObject != null)
                {
                    //iterate through the subobjects
                    foreach (ISimpleObject subObj in (obj as IStructuredObject).SubObjectList)
                    {
                        lInitValues.Add(GetSubObjectIECValues(subObj, ref uiLWORDObjects, ref lLWORDInitValues));
                    }
                }
                else if (obj as ISimpleObject != null)
                {
                    //create the subobject definition
                    lInitValues.Add(GetSubObjectIECValues(obj as ISimpleObject, ref uiLWORDObjects, ref lLWORDInitValues));
                }
                else
                {
                    // Any other object kind aborts the whole conversion; nothing in this class
                    // catches it.
                    throw new InvalidOperationException("Unknown OD Object Type!");
                }
            }

            // The type keeps its {0} placeholder until here; a structured object with 3
            // sub-objects plus one simple object gives 4 entries and [0..3].
            if (lInitValues.Count > 0)
            {
                stType = string.Format(stType, (lInitValues.Count - 1));
                return;
            }

            stType = string.Empty;
        }

        /// <summary>
        /// Builds "(wIndex := ..., bySubCnt := ...)" with the converter in hexadecimal mode. A
        /// simple object reports one sub-object because the flat list gets exactly one entry for
        /// it.
        /// </summary>
        private string GetObjectIECValues(IODObject obj)
        {
            IConverterToIEC conv = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

            string stIEC = "(";
            stIEC += "wIndex := " + conv.GetInteger(obj.Index, TypeClass.T_WORD);
            stIEC += ", ";
            stIEC += "bySubCnt := ";
            //if this object structured, its the number of sub objects, else one
            if (obj as IStructuredObject != null)
            {
                stIEC += conv.GetInteger((obj as IStructuredObject).SubObjectList.Count, TypeClass.T_BYTE);
            }
            else
            {
                stIEC += "16#1";
            }
            stIEC += ")";

            return stIEC;
        }

        /// <summary>
        /// Builds one sub-object initializer: property flags, data type code, size, data location,
        /// default and sub-index. Values wider than four bytes are not held inline: each one
        /// increments uiLWORDObjectCount to claim the next slot of the runtime LWORD image, and a
        /// non-zero 64-bit default is appended to lLWORDObjectDefaultValues and referenced by its
        /// position there. Values of up to four bytes carry their default directly in xwDefault.
        /// </summary>
        private string GetSubObjectIECValues(ISimpleObject obj, ref uint uiLWORDObjectCount, ref List<string> lLWORDObjectDefaultValues)
        {
            IConverterToIEC convToIEC = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            IConverterFromIEC convFromIEC = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC();
            // typeInfo is null when the manager is not an ILanguageModelManager3 or its TypeInfo
            // is not an ITypeInfo3; then only a $NODEID formula produces default text.
            ITypeInfo3 typeInfo = (APEnvironment.LanguageModelMgr as ILanguageModelManager3)?.TypeInfo as ITypeInfo3;

            TypeClass tc = obj.DataType.GetTypeClass();
            ObjectProperties properties = ObjectProperties.NO_ACCESS;
            string stIECDefaultValue = string.Empty;

            //evaluation of the size
            uint uiSize = obj.DataType.GetDataTypeSize();
            // Counted before anything else and whether or not the object maps an IEC variable, so
            // the first wide sub-object makes the count 1 and later gets slot 0.
            if (uiSize > 4)
                uiLWORDObjectCount += 1;

            // A mapped IEC variable holds the value itself; its address and SIZEOF are written
            // instead of an image slot.
            if (!string.IsNullOrWhiteSpace(obj.IECVariable))
            {
                //is this an external memory
                properties |= ObjectProperties.EXTERNAL_MEMORY;
            }

            // Resulting access bits: read-only and const get READ_ACCESS only, write-only gets
            // WRITE_ACCESS only, read-write gets both.
            if (obj.AccessType != AccessTypes.ACCESS_WO)
            {
                properties |= ObjectProperties.READ_ACCESS;
            }

            if (obj.AccessType != AccessTypes.ACCESS_RO && obj.AccessType != AccessTypes.ACCESS_CONST)
            {
                properties |= ObjectProperties.WRITE_ACCESS;
            }

            // Either refuse flag sets the single REFUSE_SDO_ACCESS bit; which direction was
            // refused is not kept.
            if ((obj.ObjFlags & ObjectAccessTypes.REFUSE_READ) != 0 || (obj.ObjFlags & ObjectAccessTypes.REFUSE_WRITE) != 0)
            {
                properties |= ObjectProperties.REFUSE_SDO_ACCESS;
            }

            // VISIBLE_STRING defaults are never converted, so xwDefault for a string always ends
            // up 0.
            if (obj.DataType != DataTypes.VISIBLE_STRING)
            {
                // Matches "$NODEID" alone or followed by "+" and an offset, case-insensitively and
                // with optional spaces; group 6 captures the 16# or 0x prefix and group 7 the hex
                // digits.
                Regex regNodeIDformula = new Regex(@"(?i)^(\s)*\$NODEID((\s)*\+(\s)*((16#|0x)([a-f0-9]+)|[0-9]))?(\s)*$", RegexOptions.CultureInvariant);
                Match match = regNodeIDformula.Match(obj.DefaultValue);
                if (match.Success)
                {
                    properties |= ObjectProperties.FORMULA;

                    // Only the offset is kept, with FORMULA set: "$NODEID + 0x180" gives "16#180",
                    // and "$NODEID" alone gives "0".
                    stIECDefaultValue = match.Groups[7].Value;
                    if (string.IsNullOrEmpty(stIECDefaultValue))
                    {
                        stIECDefaultValue = "0";
                    }
                    else if (!string.IsNullOrEmpty(match.Groups[6].Value))
                    {
                        stIECDefaultValue = "16#" + stIECDefaultValue;
                    }
                }
                else if (typeInfo != null)
                {
                    if (typeInfo.IsNumber(tc))
                    {
                        // Integer text is trimmed and upper-cased so "0x1a" becomes "16#1A"; plain
                        // decimal text passes through unchanged.
                        stIECDefaultValue = obj.DefaultValue.Trim().ToUpperInvariant().Replace("0X", "16#");
                    }
                    else if (typeInfo.IsReal(tc))
                    {
                        // A comma is accepted as decimal separator: "1,5" becomes "1.5".
                        stIECDefaultValue = obj.DefaultValue.Trim().Replace(',', '.');
                    }
                    else if (typeInfo.IsBoolean(tc))
                    {
                        // Only the exact texts 0 and 1 map to a boolean; anything else leaves the
                        // default empty, which yields 0 below.
                        if (obj.DefaultValue.Trim() == "0")
                        {
                            stIECDefaultValue = "FALSE";
                        }
                        else if (obj.DefaultValue.Trim() == "1")
                        {
                            stIECDefaultValue = "TRUE";
                        }
                    }
                }
            }

            string stIEC = "(";
            // The combined flag bits are passed to the converter as a plain unsigned number.
            stIEC += "eObjProperties := " + convToIEC.GetInteger((uint)properties, TypeClass.T_WORD);
            stIEC += ", ";
            stIEC += "eDataType := " + convToIEC.GetInteger((uint)obj.DataType, TypeClass.T_BYTE);
            stIEC += ", ";
            stIEC += "udiSize := ";
            // Size rules: a mapped variable gives SIZEOF of it, minus one for strings; an unmapped
            // const string gives the length of its default text, e.g. "ABC" gives 3; any other
            // unmapped string gives SIZEOF(STRING) - 1; everything else gives the data type size.
            if (!string.IsNullOrWhiteSpace(obj.IECVariable))
            {
                //size of IEC variable
                stIEC += string.Format("SIZEOF({0})", obj.IECVariable);
                if (obj.DataType == DataTypes.VISIBLE_STRING)
                {
                    // remove trailing null bytes
                    stIEC += " - 1";
                }
            }
            else if (obj.DataType == DataTypes.VISIBLE_STRING)
            {
                if (obj.AccessType == AccessTypes.ACCESS_CONST)
                {
                    // Length of default value must be exact 
                    stIEC += obj.DefaultValue.Length.ToString();
                }
                else
                {
                    // Length of default value may be greater
                    stIEC += "SIZEOF(STRING) - 1";
                }
            }
            else
            {
                stIEC += convToIEC.GetInteger(uiSize, TypeClass.T_UDINT);
            }
            stIEC += ", ";
            stIEC += "xwData := ";
            // xwData is the variable's address for mapped objects, the LWORD image slot for
            // unmapped wide objects, and 0 otherwise.
            if (!string.IsNullOrWhiteSpace(obj.IECVariable))
            {
                //this object is in external memory
                stIEC += string.Format("ADR({0})", obj.IECVariable);
            }
            else
            {
                // E.g. the third wide sub-object seen has uiLWORDObjectCount 3 and is written with
                // slot 2.
                if (uiSize > 4)
                {
                    //one minus because the first element is an dummy element 
                    stIEC += (uiLWORDObjectCount - 1);
                }
                else
                {
                    //In case of constant or not supported return 0
                    stIEC += "0";
                }
            }
            stIEC += ", ";
            stIEC += "xwDefault := ";
            // Defaults of up to four bytes are written inline as a decimal number, 0 when there is
            // no default text.
            if (uiSize <= 4)
            {
                uint uiValue = 0;
                if (!string.IsNullOrEmpty(stIECDefaultValue))
                {
                    uiValue = GetUInt32Value(convFromIEC, typeInfo, tc, stIECDefaultValue);
                }

                stIEC += uiValue;
            }
            else
            {
                ulong ulValue = 0;
                if (!string.IsNullOrEmpty(stIECDefaultValue))
                {
                    ulValue = GetUInt64Value(convFromIEC, typeInfo, tc, stIECDefaultValue);
                }

                // First element is 0 and will never be used; save the default value only if index is > 0
                if (lLWORDObjectDefaultValues.Count == 0)
                {
                    // Added only once, on the first wide sub-object, so the first stored default
                    // sits at position 1.
                    lLWORDObjectDefaultValues.Add("0");
                }

                // A zero default is not stored and points at position 0. Example: the first
                // non-zero default 7 makes the list ["0","7"] and xwDefault 1.
                if (ulValue != 0)
                {
                    stIEC += lLWORDObjectDefaultValues.Count;
                    lLWORDObjectDefaultValues.Add(ulValue.ToString());
                }
                else
                {
                    stIEC += "0";
                }
            }

            // bySubIdx
            stIEC += ", bySubIdx := ";
            // A sub-index of -1 marks an object without sub-indices, and it is written as
            // sub-index 0.
            if (obj.SubIndex == -1)
            {
                stIEC += convToIEC.GetInteger(0, TypeClass.T_BYTE);
            }
            else
            {
                stIEC += convToIEC.GetInteger(obj.SubIndex, TypeClass.T_BYTE);
            }
            stIEC += ")";

            return stIEC;
        }

        /// <summary>
        /// Turns default text into the 32-bit pattern held inline. Signed values keep their
        /// two's-complement bits (-1 gives 4294967295), the REAL branch returns the float's IEEE
        /// bits (1.0 gives 16#3F800000), and booleans give 1 or 0. A real type other than REAL, any
        /// other type, and any exception, such as a null typeinfo or an out-of-range value in
        /// Convert.ToUInt32, all give 0.
        /// </summary>
        private static uint GetUInt32Value(IConverterFromIEC convIEC, ITypeInfo3 typeinfo, TypeClass tc, string stIECDefaultValue)
        {
            try
            {
                if (typeinfo.IsNumber(tc))
                {
                    object obj;
                    TypeClass tcNumberTyp;

                    //the network objects doesn't know any information about real datatypes so that the code should
                    //work without real values, but in the future the code can be extended with the information to the
                    //float format
                    if (typeinfo.IsReal(tc))
                    {
                        convIEC.GetReal(stIECDefaultValue, out obj, out tcNumberTyp);
                        if (tc == TypeClass.T_REAL)
                        {
                            return BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToSingle(obj)), 0);
                        }
                    }
                    else
                    {
                        if (typeinfo.IsSigned(tc))
                        {
                            convIEC.GetInteger(stIECDefaultValue, out obj, out tcNumberTyp);
                            return (uint)Convert.ToInt32(obj);
                        }
                        else
                        {
                            convIEC.GetInteger(stIECDefaultValue, out obj, out tcNumberTyp);
                            return Convert.ToUInt32(obj);
                        }
                    }
                }
                else if (typeinfo.IsBoolean(tc))
                {
                    return (convIEC.GetBoolean(stIECDefaultValue) ? (uint)1 : 0);
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// 64-bit counterpart that feeds the LWORD default image: LREAL returns its double bits
        /// (1.0 gives 16#3FF0000000000000), REAL its float bits in the low half, and signed values
        /// their 64-bit two's complement. Every other case, and any exception, gives 0, which
        /// GetSubObjectIECValues treats as no stored default.
        /// </summary>
        private static ulong GetUInt64Value(IConverterFromIEC convIEC, ITypeInfo3 typeinfo, TypeClass tc, string stIECDefaultValue)
        {
            try
            {
                if (typeinfo.IsNumber(tc))
                {
                    object obj;
                    TypeClass tcNumberTyp;

                    //the network objects doesn't know any information about real datatypes so that the code should
                    //work without real values, but in the future the code can be extended with the information to the
                    //float format
                    if (typeinfo.IsReal(tc))
                    {
                        convIEC.GetReal(stIECDefaultValue, out obj, out tcNumberTyp);
                        switch (tc)
                        {
                            case TypeClass.T_REAL:
                                return BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToSingle(obj)), 0);

                            case TypeClass.T_LREAL:
                                return (ulong)BitConverter.DoubleToInt64Bits(Convert.ToDouble(obj));
                        }
                    }
                    else
                    {
                        if (typeinfo.IsSigned(tc))
                        {
                            convIEC.GetInteger(stIECDefaultValue, out obj, out tcNumberTyp);
                            return (ulong)Convert.ToInt64(obj);
                        }
                        else
                        {
                            convIEC.GetInteger(stIECDefaultValue, out obj, out tcNumberTyp);
                            return Convert.ToUInt64(obj);
                        }
                    }
                }
                else if (typeinfo.IsBoolean(tc))
                {
                    return (convIEC.GetBoolean(stIECDefaultValue) ? (ulong)1 : 0);
                }
            }
            catch { }
            return 0;
        }

        /// <summary>
        /// Only the type strings get sizes; both value strings are set empty. The counts are the
        /// PDO objects in 0x1400–0x15FF and 0x1800–0x19FF that PDOInfo could read, without gaps, so
        /// RPDOs at 0x1400 and 0x1402 give 2 and ARRAY [0..1].
        /// </summary>
        private void SetPDOContextData(ref OD_IEC_Definition definition)
        {
            PDOInfo pdoInfo = new PDOInfo(_OD);
            definition.stRPDOCtx_Values = string.Empty;
            definition.stTPDOCtx_Values = string.Empty;

            //RPDO
            if (pdoInfo.uiNrOfRxPDOs > 0)
            {
                definition.stRPDOCtx_Type = "external:ARRAY [0..{0}] OF " + _slaveparams.DatatypeNamespace + "." + IECConstants.RPDO_CTX_TYPE;
                definition.stRPDOCtx_Type = string.Format(definition.stRPDOCtx_Type, (pdoInfo.uiNrOfRxPDOs - 1));
            }
            else
            {
                definition.stRPDOCtx_Type = string.Empty;
            }

            //TPDO
            if (pdoInfo.uiNrOfTxPDOs > 0)
            {
                definition.stTPDOCtx_Type = "external:ARRAY [0..{0}] OF " + _slaveparams.DatatypeNamespace + "." + IECConstants.TPDO_CTX_TYPE;
                definition.stTPDOCtx_Type = string.Format(definition.stTPDOCtx_Type, (pdoInfo.uiNrOfTxPDOs - 1));
            }
            else
            {
                definition.stTPDOCtx_Type = string.Empty;
            }
        }

        /// <summary>
        /// Sizes one context per entry of object 0x1016 whose sub-index is above 0: sub-indices 0,
        /// 1 and 2 give 2 entries and ARRAY [0..1]. When 0x1016 is missing or not structured, both
        /// strings are empty.
        /// </summary>
        private void SetHeartbeatConsumerContextData(ref OD_IEC_Definition definition)
        {
            // Find the number of additional Consumer Heartbeat Time objects.
            // Subobject 0 is not counted, because it belongs to the master.
            uint additionalConsumerHeartbeatObjectCount = 0;
            IStructuredObject heartbeatConsumerObject = _OD.GetObject(0x1016u) as IStructuredObject;
            if (heartbeatConsumerObject != null)
            {
                foreach (ISimpleObject subObject in heartbeatConsumerObject.SubObjectList)
                {
                    if (subObject.SubIndex > 0)
                    {
                        additionalConsumerHeartbeatObjectCount++;
                    }
                }
            }

            if (additionalConsumerHeartbeatObjectCount > 0)
            {
                //create the AdditionalHeartbeatObjects array
                definition.stHeartbeatConsumerCtx_Type = "external:ARRAY [0..{0}] OF " + _slaveparams.DatatypeNamespace + "." + IECConstants.HEARTBEATCONSUMER_CTX;
                definition.stHeartbeatConsumerCtx_Type = string.Format(definition.stHeartbeatConsumerCtx_Type, (additionalConsumerHeartbeatObjectCount - 1));

                // no init values
                definition.stHeartbeatConsumerCtx_Values = string.Empty;
            }
            else
            {
                definition.stHeartbeatConsumerCtx_Type = string.Empty;
                definition.stHeartbeatConsumerCtx_Values = string.Empty;
            }
        }
    }
}
