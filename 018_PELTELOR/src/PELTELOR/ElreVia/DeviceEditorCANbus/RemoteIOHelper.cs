/*
 * Models PDO mapping entries and the IO channel trees attached to them, converting both to and
 * from device configuration parameters. A PDOMapping reads index, subindex and bit length from a
 * configuration data element, optionally with an IOChannelDescription loaded from a channel
 * parameter, and writes them back through SaveToConfig and SaveToDataElement. IOChannelDescription
 * mirrors a parameter's tree of sub-channels and their variable mappings, and MergeIOVariables
 * folds a freshly loaded tree into an existing one, position by position. The remaining types
 * record bit ranges of module mappings and add their lengths per object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Description of a plain PDO mapping entry.
    /// </summary>
    public class PDOMapping : ICloneable
    {
        public uint uiIndex;
        public ushort usSubIndex;
        public uint uiLength; // bits

        /// <summary>
        /// combines index, subindex and length to a single uint representation of the PDO mapping
        /// </summary>
        public uint ODMappingEntry
        {
            // Packs index, subindex and length as 0xIIIISSLL. For example, index 0x6000, subindex
            // 1 and length 8 give 0x60000108. A subindex or length above 255 would spill into the
            // neighbouring field.
            get { return (uiIndex << 16) + ((uint)usSubIndex << 8) + uiLength; }
            set
            {
                // Unpacks the same layout, truncating each field: 0x60000108 gives index 0x6000,
                // subindex 1 and length 8. The bit range is reset to start at 0, as LoadFromConfig
                // also does.
                uiIndex = (ushort)(value >> 16);
                usSubIndex = (byte)(value >> 8);
                uiLength = (byte)(value);
                usStartbit = 0;
                // End bit is inclusive, so a length of 8 gives bits 0 to 7. A length of 0 wraps
                // the unsigned subtraction and yields 65535.
                usEndbit = (ushort)(uiLength - 1);
            }
        }

        public string stName;
        public ushort usStartbit; // reserved, always 0
        public ushort usEndbit;
        public IOChannelDescription IoChannel;

        /// <summary>
        /// returns an index and subindex as a string: 16#6000sub00
        /// </summary>
        public string DisplayString
        {
            get
            {
                // The index is written without padding and the subindex with two hex digits, so
                // index 0x100 with subindex 3 gives "16#100sub03".
                return "16#" + uiIndex.ToString("X") + "sub" + usSubIndex.ToString("X2");
            }
        }

        public void LoadFromConfig(IDataElement8 dataElem, IParameter IOChannelParam)
        {
            this.LoadFromConfig(dataElem);
            // Without a channel parameter, IoChannel keeps whatever value it had before.
            if (IOChannelParam != null)
            {
                IoChannel = new IOChannelDescription();
                IoChannel.LoadFromConfig(IOChannelParam);
            }
        }

        public void LoadFromConfig(IDataElement8 dataElem)
        {
            // Values arrive as IEC integer literals and are parsed here. Only the Index, SubIndex
            // and ObjectLength sub-elements are read. A sub-element that is missing leaves the
            // field's earlier value in place.
            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            stName = dataElem.VisibleName;
            foreach (IDataElement subElem in dataElem.SubElements)
            {
                switch (subElem.Identifier)
                {
                    case "Index":
                        object value;
                        TypeClass outTypeClass;
                        converterFromIEC.GetInteger(subElem.Value, out value, out outTypeClass);
                        uiIndex = Convert.ToUInt32(value);
                        break;
                    case "SubIndex":
                        converterFromIEC.GetInteger(subElem.Value, out value, out outTypeClass);
                        usSubIndex = Convert.ToUInt16(value);
                        break;
                    case "ObjectLength":
                        converterFromIEC.GetInteger(subElem.Value, out value, out outTypeClass);
                        uiLength = Convert.ToUInt32(value);
                        break;
                    default:
                        break;
                }
            }
            usStartbit = 0;
            // Recomputed from the length just read, so the bit range stays consistent with
            // uiLength.
            usEndbit = (ushort)(uiLength - 1);
        }

        public IParameter SaveToConfig(long lParamID, IConnector conToModify, bool bDownload, bool bReadOnly)
        {
            // Reuses the connector's parameter with this ID if it exists. Otherwise a new one is
            // created with the PDO-mapping structure type, and its values are then filled in by
            // SaveToDataElement.
            IParameter10 param = conToModify.HostParameterSet.GetParameter(lParamID) as IParameter10;
            if (param == null)
            {
                param = conToModify.HostParameterSet.AddParameter(lParamID, 
                    stName, 
                    AccessRight.Read, 
                    AccessRight.ReadWrite, 
                    ChannelType.None,
                    "localTypes:" + CANConstants.CAN_STRUCT_PDO_MAPPING) as IParameter10;
            }

            IStringTable stringTable = ((conToModify.HostParameterSet as IParameterSet2)?.StringTable);
            SaveToDataElement(stringTable, param as IDataElement8);

            // Access rights and the download flag are set on every call, so they also overwrite
            // those of a parameter that already existed.
            if (bReadOnly)
            {
                param?.SetAccessRight(false, AccessRight.Read); // ReadOnly
            }
            else
            {                
                param?.SetAccessRight(false, AccessRight.ReadWrite);
            }
            param?.SetDownload(bDownload);
            return param;
        }

        public void SaveToDataElement(IStringTable stringTable, IDataElement8 dataElem)
        {
            // Writes in hexadecimal display mode. The index is written as UINT, and the subindex
            // and length as USINT. Sub-elements with other identifiers are left as they are.
            IConverterToIEC converterToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

            foreach (IDataElement subElem in dataElem.SubElements)
            {
                switch (subElem.Identifier)
                {
                    case "Index":
                        subElem.Value = converterToIEC.GetInteger(uiIndex, TypeClass.UInt);
                        break;
                    case "SubIndex":
                        subElem.Value = converterToIEC.GetInteger(usSubIndex, TypeClass.USInt);
                        break;
                    case "ObjectLength":
                        subElem.Value = converterToIEC.GetInteger(uiLength, TypeClass.USInt);
                        break;
                    default:
                        break;
                }
            }
            // Stores the name as a string reference created in the parameter set's string table,
            // using stName as its text.
            dataElem.SetName(stringTable.CreateStringRef(string.Empty, string.Empty, stName));
        }
        #region ICloneable Member

        public object Clone()
        {
            // Shallow copy: the clone shares the same IoChannel instance, so changes made to that
            // channel show up in both copies.
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// holds a plain variable mapping
    /// </summary>
    public class VariableMapping : IVariableMapping2
    {
        /// <summary>
        /// Set only by the copy constructor; an instance built with the empty constructor keeps Id
        /// 0.
        /// </summary>
        private readonly long _lId;

        /// <summary>
        /// empty constructor
        /// </summary>
        public VariableMapping()
        {
        }

        /// <summary>
        /// copy constructor
        /// </summary>
        /// <param name="mapping"></param>
        public VariableMapping(IVariableMapping2 mapping)
        {
            DefaultVariable = mapping.DefaultVariable;
            Variable = mapping.Variable;
            CreateVariable = mapping.CreateVariable;
            _lId = mapping.Id;
        }

        public string DefaultVariable { get; set; }
        public bool CreateVariable { get; set; }
        public string Variable { get; set; }
        public long Id => _lId;
    }

    /// <summary>
    /// holds the IO Channel description.
    /// Stores a parameter in the configuration.
    /// </summary>
    public class IOChannelDescription
    {
        /// <summary>
        /// True when this channel or any channel below it has variable mappings; set by
        /// LoadFromConfig.
        /// </summary>
        public bool bContainsChannelVariables;
        public string stName = string.Empty;
        public string stUnit = string.Empty;
        public string stDescription = string.Empty;
        public string stUserComment = string.Empty;
        public bool bAutomaticIECAddress = true;
        public string stManualAddress = string.Empty;
        private string _stDataType = string.Empty;
        public List<IVariableMapping2> lMappings = new List<IVariableMapping2>();
        public List<IOChannelDescription> lSubChannels = new List<IOChannelDescription>();
        
        /// <summary>
        /// The same name is given to the whole subtree, so sub-channels lose their own names.
        /// </summary>
        public void UpdateNameRecursive(string stName)
        {
            this.stName = stName;
            foreach (IOChannelDescription item in lSubChannels)
            {
                item.UpdateNameRecursive(stName);
            }
        }

        public string stDataType 
        {
            get { return _stDataType; }
            set
            {
                // In debug builds, asserts that a non-blank type has a "namespace:" prefix. Null
                // or blank values are accepted without the check.
                if (!string.IsNullOrWhiteSpace(value)) System.Diagnostics.Debug.Assert(value.Contains(":"), "IOChannelDescription: Datatype with no namespace detected!");
                _stDataType = value;
            }
        }

        /// <summary>
        /// not robust >> only use if you're really sure that you want to set a specific index
        /// </summary>
        public void SetSubElement(int index, IOChannelDescription SubElement)
        {
            // Pads the list with null entries up to the target position. For example, with 2
            // entries and index 4, nulls are inserted at 2, 3 and 4, and slot 4 is then replaced.
            if (lSubChannels.Count <= index)
            {
                for (int i = lSubChannels.Count; i <= index; i++)
                {
                    lSubChannels.Insert(i, null);
                }
            }

            lSubChannels[index] = SubElement;
        }

        /// <summary>
        /// only use if you're really sure that you want to get a specific index
        /// </summary>
        public IOChannelDescription GetSubElement(int index)
        {
            // Returns null both past the end and for slots that SetSubElement padded with null.
            return lSubChannels.Count > index ? lSubChannels[index] : null;
        }

        public void LoadFromConfig(IDataElement channelParam)
        {
            stName = channelParam.VisibleName;
            stUnit = channelParam.Unit;
            stDescription = channelParam.Description;
            try
            {
                // Prefixes the "std:" namespace the stDataType setter expects. If reading BaseType
                // throws, the exception is swallowed and the previous type is kept.
                stDataType = "std:" + channelParam.BaseType;
            }
            catch { }
            stUserComment = channelParam.UserComment;
            bAutomaticIECAddress = channelParam.IoMapping.AutomaticIecAddress;
            stManualAddress = channelParam.IoMapping.IecAddress;
            // Mappings are appended, so loading into an instance that already has mappings keeps
            // the old ones as well. The objects themselves are shared with the configuration and
            // not copied.
            foreach (IVariableMapping2 varMap in channelParam.IoMapping.VariableMappings)
            {
                lMappings.Add(varMap);
                bContainsChannelVariables = true;
            }
            foreach (IDataElement subElement in channelParam.SubElements)
            {
                IOChannelDescription subDesc = new IOChannelDescription();
                subDesc.LoadFromConfig(subElement);
                // Passes the flag upward, so a folder counts as having variables if any descendant
                // does.
                bContainsChannelVariables |= subDesc.bContainsChannelVariables;
                lSubChannels.Add(subDesc);
            }
        }

        /// <summary>
        /// Method merges all new io-channel-metadata into the existing folder structure of IOChannelDescription-instances.
        /// </summary>
        /// <param name="NewDesc">the new information structure</param>
        /// <param name="channelType">IN or OUT</param>
        public void MergeIOVariables(IOChannelDescription NewDesc, ChannelType channelType )
        {
                // The update flag returned by the recursion is not needed at the top level.
                MergeRecursive(NewDesc, channelType);
        }

        /// <summary>
        /// -Mapping Variables are available in ConfigIO => copy
        /// -Mapping Variables are not available in ConfigIO (e.g. because of DeviceAdaption) AND the size of subChannels of old and new IoDesc-Folder is the same => nothing changes
        /// -Mapping Variables are not available in ConfigIO (e.g. because of DeviceAdaption) AND the size of subChannels of old and new IoDesc-Folder is not the same => copy from DeviceDesc
        /// Also for folders: Setting already mapped io-variables
        /// </summary>
        /// <param name="NewDesc">Information we need to merge int our object</param>
        /// <param name="channelType">IN or OUT</param>
        bool MergeRecursive(IOChannelDescription NewDesc, ChannelType channelType)
        {
            bool bSubLayerUpdated = false;
            // Sub-channels are paired by position. Extra new sub-channels are ignored, and extra
            // existing ones are left untouched.
            for (int i = 0; i < this.lSubChannels.Count; i++)
            {
                if (i < NewDesc.lSubChannels.Count)
                {
                    IOChannelDescription thisSub = this.lSubChannels[i];
                    IOChannelDescription newSub = NewDesc.lSubChannels[i];

                    // Every sub-channel is merged, even after an earlier one reported an update.
                    bSubLayerUpdated = thisSub.MergeRecursive(newSub, channelType) || bSubLayerUpdated;
                }
            }

            // Existing mappings always win. An empty channel takes the new mappings only if no
            // sub-channel reported an update, or if it is an input. For example, an output folder
            // whose child just received a mapping stays unmapped itself.
            if (this.lMappings.Count == 0)
            {
                if (!bSubLayerUpdated ||channelType == ChannelType.Input)
                this.lMappings.AddRange(NewDesc.lMappings);
            }

            // Descriptive fields and the address settings are overwritten with the new values. The
            // data type, user comment and variables flag keep their old values.
            this.stName = NewDesc.stName;
            this.stDescription = NewDesc.stDescription;
            this.stUnit = NewDesc.stUnit;
            this.bAutomaticIECAddress = NewDesc.bAutomaticIECAddress;
            this.stManualAddress = NewDesc.stManualAddress;

            // Reports an update to the caller when this level or any level below it holds mappings
            // after the merge.
            return bSubLayerUpdated || this.lMappings.Count > 0;
        }
    }

    public class ExtendedIOChannelDescription : IOChannelDescription
    {
        //Size information of the MappingElement (needed for Pack mode);
        public uint uiBitSize;
    }

    public class IOChannelModuleDescription
    {
        public List<ExtendedIOChannelDescription> lInputs = new List<ExtendedIOChannelDescription>();

        public List<ExtendedIOChannelDescription> lOutputs = new List<ExtendedIOChannelDescription>();
    }

    public class ExtendedObject
    {
        public List<ModuleMappingInfo> ModuleInfo = new List<ModuleMappingInfo>();

        public uint uiCurrentBitSize
        {
            get
            {
                uint retVal = 0;
                // A null list gives a total of 0.
                if (ModuleInfo != null)
                {
                    foreach (ModuleMappingInfo info in ModuleInfo)
                    {
                        retVal += info.uiBitLength;
                    }
                }
                return retVal;
            }
        }
    }

    public struct ModuleMappingInfo
    {
        public uint uiStartBit;
        public uint uiEndBit;
        public RemoteModules module;
        public uint uiBitLength
        {
            // The range is inclusive: start 8 and end 15 give 8 bits. A default instance, with
            // both at 0, counts as 1 bit.
            get { return (uiEndBit - uiStartBit + 1); }
        }
    }

}
