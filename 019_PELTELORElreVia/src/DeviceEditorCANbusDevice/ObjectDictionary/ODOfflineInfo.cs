/*
 * Keeps a snapshot of object-dictionary metadata in two sorted lists: one record per index, and
 * one record per index and subindex. The lists are filled either from a live dictionary by
 * LoadInfoFromOD or from two array parameters on a connector's host parameter set by
 * LoadFromConfig. SaveToConfig replaces those parameters with arrays sized to the current lists.
 * Stored values are parsed with the from-IEC converter and written with the to-IEC converter. Both
 * lists stay null after the parameterless constructor, so a load has to run before any save or
 * lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>
    /// Per-index record, built from a structured object or from one element of the object array
    /// parameter.
    /// </summary>
    class ObjectOfflineInfo
    {
        
        public string stParameterName;
        public uint uiIndex;
        public ObjectTypes eObjectType;
        public ObjectOwner eObjectOwner;
        public ObjectAccessTypes eObjectFlags;

    }

    /// <summary>
    /// Per-entry record, stored under its index and then its subindex.
    /// </summary>
    class SubObjectOfflineInfo
    {
        public string stParameterName;
        public uint uiIndex;
        public byte bySubIndex;
        public bool bPDOMapping;
        public ObjectTypes eObjectType;
        public string stDefaultValue;
        public string stMinValue;
        public string stMaxValue;
        public string stIECVariable;
        public AccessTypes eAccessType;
        public ObjectOwner eObjectOwner;
        public ObjectAccessTypes eObjectFlags;

    }

    class ODOfflineInfo
    {

        /// <summary>
        /// The load methods use this to parse stored IEC literal text back into integers, booleans
        /// and strings.
        /// </summary>
        private readonly PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC _convFromIEC = 
            APEnvironment.LanguageModelMgr.GetConverterFromIEC();

        /// <summary>
        /// The `as` cast yields null if the manager returns a converter that does not implement
        /// IConverterToIEC3. The save methods use this converter.
        /// </summary>
        private readonly PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC3 _convToIEC = ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode.InternalRepresentation) as PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC3;
      
        /// <summary>
        /// Keyed by object index. SortedList.Add throws on a duplicate key, so each index can have
        /// only one record.
        /// </summary>
        public SortedList<uint, ObjectOfflineInfo> lObjectOfflineInfo;
        /// <summary>
        /// The outer key is the index and the inner key is the subindex. The inner lists are
        /// created on demand the first time an index receives an entry.
        /// </summary>
        public SortedList<uint, SortedList<byte, SubObjectOfflineInfo>> lSubObjectOfflineInfo;

        public ODOfflineInfo()
        {

        }

        /// <summary>
        /// Loads the records at once from the connector's stored parameters.
        /// </summary>
        public ODOfflineInfo(IConnector con)
        {            
                LoadFromConfig(con);
        }

        /// <summary>
        /// Rebuilds both lists from scratch. A structured object gets one record in
        /// lObjectOfflineInfo plus one entry per sub-object. Any other object gets only an entry
        /// under its own index.
        /// </summary>
        public void LoadInfoFromOD(CANObjectDictionary OD)
        {
            lObjectOfflineInfo = new SortedList<uint, ObjectOfflineInfo>();
            lSubObjectOfflineInfo = new SortedList<uint, SortedList<byte, SubObjectOfflineInfo>>();
            foreach (IODObject o in OD)
            {
                if (o is IStructuredObject)
                {
                    IStructuredObject obj = (o as IStructuredObject);
                    AddStructuredObject(obj);

                    foreach (ISimpleObject subobj in obj.SubObjectList)
                    {                        
                        AddSimpleObject(subobj);
                    }
                }
                else
                {
                    // A non-structured object gets no record in lObjectOfflineInfo, so
                    // GetObjectOfflineInfo returns null for its index.
                    AddSimpleObject(o as ISimpleObject);
                }
            }
        }

        private void AddStructuredObject(IStructuredObject obj)
        {           
            ObjectOfflineInfo info = new ObjectOfflineInfo();
            info.uiIndex = obj.Index;
            info.stParameterName = obj.ParameterName;
            info.eObjectType = obj.ObjectType;
            info.eObjectOwner = obj.Owner;
            info.eObjectFlags = obj.ObjFlags;
            // Throws if two structured objects share an index.
            lObjectOfflineInfo.Add(obj.Index, info);
        }

        private void AddSimpleObject(ISimpleObject obj)
        {
            SubObjectOfflineInfo subinfo = new SubObjectOfflineInfo();
            subinfo.uiIndex = obj.Index;
            subinfo.stParameterName = obj.ParameterName;
            subinfo.eObjectOwner = obj.Owner;
            // With no range, the limits are stored as empty strings instead of null, so the save
            // writes empty strings.
            if (obj.ObjectRange != null)
            {
                subinfo.stMinValue = obj.ObjectRange.LowLimit;
                subinfo.stMaxValue = obj.ObjectRange.HighLimit;
            }
            else
            {
                subinfo.stMinValue = string.Empty;
                subinfo.stMaxValue = string.Empty;
            }
            subinfo.stIECVariable = obj.IECVariable;
            subinfo.stDefaultValue = obj.DefaultValue;
            subinfo.eObjectType = obj.ObjectType;
            subinfo.eAccessType = obj.AccessType;
            // A SubIndex of -1 is filed under subindex 0. For example, an object at index X with
            // SubIndex -1 lands at [X][0].
            if (obj.SubIndex == -1)
            {
                subinfo.bySubIndex = 0;
            }
            else
            {
                subinfo.bySubIndex = (byte)obj.SubIndex;
            }
            subinfo.bPDOMapping = obj.PDOMapping;
            subinfo.eObjectFlags = obj.ObjFlags;

            SortedList<byte, SubObjectOfflineInfo> subind;
            // TryGetValue leaves subind null for an index that has no entries yet, which triggers
            // creating and registering the inner list.
            lSubObjectOfflineInfo.TryGetValue(subinfo.uiIndex, out subind);
            if (subind == null)
            {
                subind = new SortedList<byte, SubObjectOfflineInfo>();
                lSubObjectOfflineInfo.Add(subinfo.uiIndex, subind);
            }
            // A duplicate subindex within one index throws. For example, a -1 entry and a 0 entry
            // at the same index both map to 0 and collide.
            subind.Add(subinfo.bySubIndex, subinfo);           
        }

        /// <summary>
        /// Each half replaces its own list. A connector without the stored parameters therefore
        /// ends with two empty lists rather than null ones.
        /// </summary>
        public void LoadFromConfig(IConnector con)
        {           

            LoadObjectInfo(con);
            LoadSubObjectInfo(con);
        }

        private void LoadObjectInfo(IConnector con)
        {           

            lObjectOfflineInfo = new SortedList<uint, ObjectOfflineInfo>();
            // A missing parameter, or one with no elements, leaves the list empty.
            IParameter paramobj = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_OD_OBJECT_OFFLINEINFO_ARRAY);
            if (paramobj == null || !paramobj.HasSubElements)
            {
                return;
            }
            foreach (IDataElement objinfo in paramobj.SubElements)
            {
                ObjectOfflineInfo info = new ObjectOfflineInfo();
                // The name comes from the element's visible name, not from one of its fields.
                info.stParameterName = objinfo.VisibleName;               
                if (objinfo.HasSubElements)
                {

                    object dt;
                    PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc;
                    // Fields are matched by identifier and unknown identifiers are ignored. A
                    // missing field keeps its default: zero for numbers and enums, null for
                    // strings. Convert throws OverflowException when a stored number does not fit
                    // the target type, e.g. ObjectOwner 300 fails in Convert.ToByte.
                    foreach (IDataElement obj in objinfo.SubElements)
                    {                        
                        switch (obj.Identifier)
                        {
                            case "ObjectType":
                                _convFromIEC.GetInteger(obj.Value, out dt, out tc);
                                info.eObjectType = (ObjectTypes)Convert.ToUInt32(dt);
                                break;
                            case "Index":
                                _convFromIEC.GetInteger(obj.Value, out dt, out tc);
                                info.uiIndex = Convert.ToUInt32(dt);
                                break;
                            case "ObjectOwner":
                                _convFromIEC.GetInteger(obj.Value, out dt, out tc);
                                info.eObjectOwner = (ObjectOwner)Convert.ToByte(dt);
                                break;
                            case "ObjectFlags":
                                _convFromIEC.GetInteger(obj.Value, out dt, out tc);
                                info.eObjectFlags = (ObjectAccessTypes)Convert.ToUInt32(dt);
                                break;
                            default: break;
                        }
                    }                   
                    // Only elements that have fields are added. The key is the parsed Index, so an
                    // element without an Index field lands at 0. A repeated index throws.
                    lObjectOfflineInfo.Add(info.uiIndex, info);                    
                }
            }
        }
        
            
        /// <summary>
        /// Mirrors LoadObjectInfo for the sub-entry array and groups the results by index and then
        /// subindex.
        /// </summary>
        private void LoadSubObjectInfo(IConnector con)
        {            

            lSubObjectOfflineInfo = new SortedList<uint, SortedList<byte, SubObjectOfflineInfo>>();
            IParameter paramobj = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_OD_SUBOBJECT_OFFLINEINFO_ARRAY);
            if (paramobj == null || !paramobj.HasSubElements)
            {
                return;
            }
            foreach (IDataElement subobjinfo in paramobj.SubElements)
            {
                SubObjectOfflineInfo info = new SubObjectOfflineInfo();
                info.stParameterName = subobjinfo.VisibleName;
                if (subobjinfo.HasSubElements)
                {
                    object dt;
                    PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc;
                    SortedList<byte, SubObjectOfflineInfo> subind;
                    foreach (IDataElement obj in subobjinfo.SubElements)
                    {
                        switch (obj.Identifier)
                        {
                            case "Index":
                                _convFromIEC.GetInteger(obj.Value, out dt, out tc);
                                info.uiIndex = Convert.ToUInt32(dt);
                                break;
                            case "SubIndex":
                                _convFromIEC.GetInteger(obj.Value, out dt, out tc);
                                info.bySubIndex = Convert.ToByte(dt);
                                break;
                            case "PDOMapping":
                                info.bPDOMapping = _convFromIEC.GetBoolean(obj.Value);
                                break;
                            case "ObjectType":
                                _convFromIEC.GetInteger(obj.Value, out dt, out tc);
                                info.eObjectType = (ObjectTypes)Convert.ToUInt32(dt);
                                break;
                            case "DefaultValue":
                                // DefaultValue is the only field trimmed before decoding.
                                // MinValue, MaxValue, IECVariable and AccessType are decoded
                                // exactly as stored.
                                info.stDefaultValue = _convFromIEC.GetSingleByteString(obj.Value.Trim());
                                break;
                            case "MinValue":
                                info.stMinValue = _convFromIEC.GetSingleByteString(obj.Value);
                                break;
                            case "MaxValue":
                                info.stMaxValue = _convFromIEC.GetSingleByteString(obj.Value);
                                break;
                            case "IECVariable":
                                info.stIECVariable = _convFromIEC.GetSingleByteString(obj.Value);
                                break;
                            case "AccessType":
                                {
                                    string s = _convFromIEC.GetSingleByteString(obj.Value);
                                    // SaveSubObjectParams writes this text with GetEDSString. A
                                    // round trip works only if ParseString accepts every string
                                    // GetEDSString produces.
                                    info.eAccessType = AccessTypesExtension.ParseString(s);
                                }
                                break;
                            case "ObjectOwner":
                                _convFromIEC.GetInteger(obj.Value, out dt, out tc);
                                info.eObjectOwner = (ObjectOwner)Convert.ToByte(dt);
                                break;
                            case "ObjectFlags":
                                _convFromIEC.GetInteger(obj.Value, out dt, out tc);
                                info.eObjectFlags = (ObjectAccessTypes)Convert.ToUInt32(dt);
                                break;
                            default: break;
                        }
                    }                    

                    // Groups entries the same way AddSimpleObject does. A repeated index and
                    // subindex pair throws.
                    lSubObjectOfflineInfo.TryGetValue(info.uiIndex, out subind);
                    if (subind == null)
                    {
                        subind = new SortedList<byte, SubObjectOfflineInfo>();
                        lSubObjectOfflineInfo.Add(info.uiIndex, subind);
                    }
                    subind.Add(info.bySubIndex, info);

                }
            }
        }

        /// <summary>
        /// Writes the object array and then the sub-entry array. Each step removes its existing
        /// parameter first, so empty lists leave no parameter behind, and a later LoadFromConfig
        /// yields empty lists.
        /// </summary>
        public void SaveToConfig(IConnector conToModify)
        {
            SaveObjectParams(conToModify);
            SaveSubObjectParams(conToModify);
        }

        private void SaveObjectParams(IConnector conToModify)
        {
            // The type string is split at ':' into a prefix and a struct name to build the array
            // type. With three records the result is "localTypes:ARRAY [0..2] OF
            // Struct_ODObjectInfo".
            string stVariableType = "localTypes:Struct_ODObjectInfo";                   
            string[] stSubIndices = stVariableType.Split(new Char[] { ':' });
            IParameter4 param;
            IStringTable strtable = (conToModify.HostParameterSet as IParameterSet2)?.StringTable;
            // The removal happens before the empty check, so stale records never outlive an
            // emptied list.
            conToModify.HostParameterSet.RemoveParameter((long)CANConstants.CAN_DEVICE_OD_OBJECT_OFFLINEINFO_ARRAY);
            if (lObjectOfflineInfo.Values.Count == 0)
            {
                return;
            }
            string name = stSubIndices[0] + ":ARRAY [0.." + (lObjectOfflineInfo.Values.Count - 1).ToString() + "] OF " + stSubIndices[1];
            param = conToModify.HostParameterSet.AddParameter(
                CANConstants.CAN_DEVICE_OD_OBJECT_OFFLINEINFO_ARRAY, "ObjectsOfflineInfo",
                AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, name) as IParameter4;
            // If the add fails or there is no string table, nothing more is written and the array
            // keeps its default element values.
            if (param == null || strtable == null)
            {
                return;
            }
            param.SetDownload(false);
            int i = 0;
            // Elements are paired by position with lObjectOfflineInfo.Values. The array length
            // equals the record count, so element i receives the i-th record in ascending index
            // order.
            foreach (IDataElement4 dep in param.SubElements)
            {
                ObjectOfflineInfo info;
                info = lObjectOfflineInfo.Values[i];
                i++;
                dep.SetName(strtable.CreateStringRef(string.Empty, string.Empty, info.stParameterName));
                // A field is written only if the struct has a member with that name. Index, type
                // and flags are written as UDINT and the owner as USINT, matching Convert.ToUInt32
                // and Convert.ToByte on load.
                if (dep.SubElements.Contains("Index"))
                {
                    dep.SubElements["Index"].Value =
                        _convToIEC.GetInteger(info.uiIndex, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UDINT);
                }
                if (dep.SubElements.Contains("ObjectType"))
                {
                    dep.SubElements["ObjectType"].Value =
                        _convToIEC.GetInteger((uint)info.eObjectType, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UDINT);
                }
                if (dep.SubElements.Contains("ObjectOwner"))
                {
                    dep.SubElements["ObjectOwner"].Value =
                        _convToIEC.GetInteger((byte)info.eObjectOwner, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.USINT);
                }
                if (dep.SubElements.Contains("ObjectFlags"))
                {
                    dep.SubElements["ObjectFlags"].Value =
                        _convToIEC.GetInteger((uint)info.eObjectFlags, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UDINT);
                }
            }
        }

        private void SaveSubObjectParams(IConnector conToModify)
        {
            // Counts entries across all indices to size the array. For example, index A with
            // subindices 0 to 2 and index B with subindex 0 give 4, so the array is [0..3].
            int iParamCount = 0;
            string stVariableType =
                "localTypes:Struct_ODSubObjectInfo";                    

            foreach (SortedList<byte, SubObjectOfflineInfo> subind in lSubObjectOfflineInfo.Values)
            {
                iParamCount += subind.Count;
            }          
            string[] stSubIndices = stVariableType.Split(new Char[] { ':' });
            conToModify.HostParameterSet.RemoveParameter((long)CANConstants.CAN_DEVICE_OD_SUBOBJECT_OFFLINEINFO_ARRAY);
            if (iParamCount == 0)
            {
                return;
            }
            string name = stSubIndices[0] + ":ARRAY [0.." + (iParamCount - 1).ToString() + "] OF " + stSubIndices[1];
            IParameter4 param = conToModify.HostParameterSet.AddParameter(
                CANConstants.CAN_DEVICE_OD_SUBOBJECT_OFFLINEINFO_ARRAY, "SubObjectsOfflineInfo",
                AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, name) as IParameter4;
            // Unlike SaveObjectParams, a failed add does not return early. The loop below still
            // runs, with every element null, and skips writing.
            if (param != null)
            {
                param.SetDownload(false);
            }
            
            int i = 0;
            IStringTable strtable = (conToModify.HostParameterSet as IParameterSet2)?.StringTable;
            foreach (SortedList<byte, SubObjectOfflineInfo> subind in lSubObjectOfflineInfo.Values)
            {
                foreach (SubObjectOfflineInfo info in subind.Values)
                {
                    // Elements are filled in ascending index order and then ascending subindex
                    // order. LoadSubObjectInfo does not depend on this order, because it regroups
                    // by the stored Index and SubIndex fields.
                    IDataElement4 dep = param != null ? param.SubElements[i++] as IDataElement4 : null;
                    if (dep != null && strtable != null)
                    {
                        dep.SetName(strtable.CreateStringRef(string.Empty, string.Empty, info.stParameterName));
                        if (dep.SubElements.Contains(
                            "Index"))
                        {
                            dep.SubElements["Index"].
                                Value = _convToIEC.GetInteger(info.uiIndex, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UDINT);
                        }
                        if (dep.SubElements.Contains(
                            "SubIndex"))
                        {
                            // SubIndex is written as a BYTE literal, while ObjectOwner further
                            // down uses USINT. The load side reads both with GetInteger.
                            dep.SubElements["SubIndex"].
                                Value = _convToIEC.GetInteger((uint)info.bySubIndex, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.BYTE);
                        }
                        if (dep.SubElements.Contains(
                            "PDOMapping"))
                        {
                            dep.SubElements["PDOMapping"].
                                Value = _convToIEC.GetBoolean(info.bPDOMapping);
                        }
                        if (dep.SubElements.Contains(
                        "ObjectType"))
                        {
                            dep.SubElements["ObjectType"].
                                Value = _convToIEC.GetInteger((uint)info.eObjectType, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UDINT);
                        }                        
                        if (dep.SubElements.Contains(
                            "MinValue"))
                        {
                            dep.SubElements["MinValue"].
                                Value = _convToIEC.GetSingleByteString(info.stMinValue, true);
                        }
                        if (dep.SubElements.Contains(
                            "MaxValue"))
                        {
                            dep.SubElements["MaxValue"].
                                Value = _convToIEC.GetSingleByteString(info.stMaxValue, true);
                        }
                        if (dep.SubElements.Contains(
                            "IECVariable"))
                        {
                            dep.SubElements["IECVariable"].
                                Value = _convToIEC.GetSingleByteString(info.stIECVariable, true);
                        }
                        if (dep.SubElements.Contains(
                            "DefaultValue"))
                        {
                            dep.SubElements["DefaultValue"].
                               Value = _convToIEC.GetSingleByteString(info.stDefaultValue, true);
                        }
                        if (dep.SubElements.Contains(
                            "AccessType"))
                        {
                            dep.SubElements["AccessType"].
                                Value = _convToIEC.GetSingleByteString(info.eAccessType.GetEDSString(), true);
                        }
                        if (dep.SubElements.Contains(
                            "ObjectOwner"))
                        {
                            dep.SubElements["ObjectOwner"].
                                Value = _convToIEC.GetInteger((byte)info.eObjectOwner, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.USINT);
                        }  
                        if (dep.SubElements.Contains(
                            "ObjectFlags"))
                        {
                            dep.SubElements["ObjectFlags"].
                                Value = _convToIEC.GetInteger((uint)info.eObjectFlags, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UDINT);
                        }
                        
                    }

                }
            }
        }

        /// <summary>
        /// Returns null when the index has no record. That includes indices that hold only
        /// sub-entries from non-structured objects.
        /// </summary>
        public ObjectOfflineInfo GetObjectOfflineInfo(uint uiIndex)
        {
            ObjectOfflineInfo info;
            lObjectOfflineInfo.TryGetValue(uiIndex, out info);
            return info;
        }

        /// <summary>
        /// The two-step lookup returns null when either the index or the subindex is absent,
        /// instead of throwing.
        /// </summary>
        public SubObjectOfflineInfo GetSubObjectOfflineInfo(uint uiIndex, byte bySubIndex)
        {
            SubObjectOfflineInfo info = null;
            SortedList<byte, SubObjectOfflineInfo> subind;
            if (lSubObjectOfflineInfo.TryGetValue(uiIndex, out subind))
            {
                subind.TryGetValue(bySubIndex, out info);
            }
            return info;
        }
        


    }
}
