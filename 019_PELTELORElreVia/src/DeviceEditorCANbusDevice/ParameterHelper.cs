/*
 * Reads and writes the parameters that a CAN device connector keeps in its host parameter set.
 * EncodeObjectRelatedParamId packs a parameter type, an object index and a subindex into one
 * parameter ID, and DecodeObjectRelatedParamId unpacks it, using a separate layout on safety
 * connectors. UpdateParameter brings one parameter in line with a wanted definition and replaces
 * it when its data type or channel type has changed. GetOrCreateSection and FindSection supply the
 * section a parameter belongs in. ReadChannelDescription and GetVariableMapping go the other way,
 * copying a parameter and its variable mappings into plain description objects.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using System.Linq;
using PELTELOR.ElreVia.CANopenCommon;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
	static public class ParameterHelper
	{
		/// <summary>
		/// find a parameter section by name in an given sections array
		/// </summary>
		/// <param name="sections"></param>
		/// <param name="stName"></param>
		/// <returns></returns>
		static public IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
		{
			// Searches linearly in array order and returns the first section whose Name matches
			// exactly, or null if none does.
			foreach (IParameterSection2 section in sections)
			if (section.Name == stName)
				return section;
			return null;
		}

        static public IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName)
        {
            // A null subsection means the search, and any new section, happen at top level;
            // otherwise both happen among that subsection's children.
            IParameterSection2 retSec = FindSection(subsection == null ? param.GetTopLevelSections() : subsection.SubSections, stName);
            // Without a string table no section is created, so null is returned when the name is
            // not found.
            if (retSec == null && param.StringTable != null)
            {
                IStringTable stringTable = param.StringTable;
                if (subsection == null)
                    retSec = param.AddParameterSection(stringTable.CreateStringRef("", "", stName),
                                                                    stringTable.CreateStringRef("", "", ""),
                                                                    -1);
                else
                    retSec = subsection.AddSubSection(stringTable.CreateStringRef("", "", stName),
                                                                            stringTable.CreateStringRef("", "", ""),
                                                                            -1);
            }
            return retSec;
        }

        static public long EncodeObjectRelatedParamId(ObjectRelatedParamType eParamType, uint uiIndex, int iSubIndex)
		{
			// Negative subindices are clamped to 0 before packing.
			if (iSubIndex < 0)
                iSubIndex = 0;

            long lParamId;
            // The decoder recognises this safe layout only by checking that every bit of the base
            // tag is set.
            if (eParamType == ObjectRelatedParamType.SAFE_IO_CHANNEL)
            {
                // the object is the same for all of them:
                // 0x1000'0000 + 0x0001, + (index << 12bits), + subindex << 4bits
                lParamId = (long)(Safety.CANopenSafetyConstants.CANOPENSAFETY_PDO_BASETAG_1 + (uiIndex << 12) + (iSubIndex << 4));
            }
            else
            {
                // In the non-safe layout, the type goes in bits 24 and up, the index in bits 8-23
                // and the subindex in the low byte; the byte cast keeps only the low 8 bits.
                // Example: a type whose numeric value is 2, index 0x1800 and subindex 1 give
                // 0x02180001.
                lParamId = ((long)(int)eParamType << 24) + (uiIndex << 8) + (byte)iSubIndex;
            }
			return lParamId;
		}

		static public ObjectRelatedParamType DecodeObjectRelatedParamId(long lParamId, bool bSafeConnector, out uint uiIndex, out int iSubIndex)
		{
			ObjectRelatedParamType eParamType = ObjectRelatedParamType.UNKNOWN;
			uiIndex = 0;
			iSubIndex = 0;
            // The layout is chosen by the caller's flag and is not inferred from the ID.
            if (bSafeConnector)
            {
                // A safe ID is accepted only when every bit of CANOPENSAFETY_PDO_BASETAG_1 is set;
                // otherwise the result stays UNKNOWN, with index and subindex 0.
                if ((lParamId & Safety.CANopenSafetyConstants.CANOPENSAFETY_PDO_BASETAG_1) == Safety.CANopenSafetyConstants.CANOPENSAFETY_PDO_BASETAG_1)
                {
                    // The index is read from bits 12-27 and the subindex from bits 4-11, which
                    // reverses the safe encoding.
                    uiIndex = (uint)(lParamId >> 12) & 0xFFFF;
                    iSubIndex = (int)(lParamId >> 4) & 0xFF;
                    eParamType = ObjectRelatedParamType.SAFE_IO_CHANNEL;
                }
            }
            else
            {
                try
                {
                    // This reverses the non-safe encoding: 0x02180001 yields type value 2, index
                    // 0x1800 and subindex 1. The high bits are cast to the enum without checking
                    // that they name a defined member.
                    eParamType = (ObjectRelatedParamType)(int)(lParamId >> 24);
                    uiIndex = (uint)(lParamId >> 8) & 0xffff;
                    iSubIndex = (int)lParamId & 0xff;
                }
                catch { }
            }
			return eParamType;
		}

		static public IIoChannelDescription ReadChannelDescription(IParameter8 channelparam)
		{
            IoChannelDescription chanDesc = null;
            if (channelparam != null)
            {
                // A channel is marked safe only when its associated connector has the CANopen
                // safety device module type, and a missing connector counts as not safe.
                bool safetyChannel = false;
                IConnector safetyCon = channelparam.GetAssociatedConnector;
                if(safetyCon != null)
                    safetyChannel = safetyCon.ModuleType == CANopenSafetyConstants.CANOPENSAFETYDEVICE_MODULETYPE;
                
                chanDesc = new IoChannelDescription();
                chanDesc.IOChannelType = channelparam.ChannelType;
                chanDesc.stName = channelparam.VisibleName;
                chanDesc.stDescription = channelparam.Description;
				// The declared type text is preferred. When it is missing or empty, the base type
				// prefixed with "std:" is used, the same fallback UpdateParameter uses, and an
				// exception while reading it is caught, leaving the type empty.
				chanDesc.stDataType = (channelparam as IParameter10)?.ParamType;
                chanDesc.Safety = safetyChannel;
                try
                {
                    if (string.IsNullOrEmpty(chanDesc.stDataType))
                        chanDesc.stDataType = "std:" + channelparam.BaseType;
                }
                catch { }

                chanDesc.VariableMapping = GetVariableMapping(channelparam);

                // sub elements mappings
                if (channelparam.HasSubElements && chanDesc.IOChannelType != ChannelType.Parameters)
                {
                    // Sub-element mappings are skipped for parameter channels. Otherwise one entry
                    // is added per sub-element, and the entry is null where that sub-element has
                    // no mapping.
                    chanDesc.SubVariableMapping = new List<VariableMapping>();
                    foreach (IDataElement subMap in channelparam.SubElements)
                    {
                        VariableMapping subVarMap = GetVariableMapping(subMap);
                        chanDesc.SubVariableMapping.Add(subVarMap);
                    }
                }

                chanDesc.Section = channelparam.Section;
            }
            return chanDesc;
        }

        static public VariableMapping GetVariableMapping(IDataElement channel)
        {
            VariableMapping varMapping = null;
            // Only the first variable mapping is copied, and null is returned when the element,
            // its mapping or its mapping list is missing or empty.
            if ((channel != null) && (channel.IoMapping != null) && 
                (channel.IoMapping.VariableMappings != null) && channel.IoMapping.VariableMappings.Count > 0)
            {
                varMapping = new VariableMapping();
                varMapping.bCreateVariable = channel.IoMapping.VariableMappings[0].CreateVariable;
                varMapping.stVariable = channel.IoMapping.VariableMappings[0].Variable;

                // The default variable is filled only for mappings that implement
                // IVariableMapping2.
                if (channel.IoMapping.VariableMappings[0] is DeviceObject.IVariableMapping2)
                {
                    varMapping.stDefaultVariable = (channel.IoMapping.VariableMappings[0] as DeviceObject.IVariableMapping2).DefaultVariable;
                }
            }

            return varMapping;
        }

        static public IParameter UpdateParameter(IConnector conToModify, IParameterSection section, 
            long lParamId, string stParamName, string stDatatype, 
            string stValue, ChannelType channelType, 
            AccessRight onlineAccess, AccessRight offlineAccess, string stDescription)
		{
            IParameter10 retParam = null;

            // Without a string table the parameter is still created or replaced, but the attribute
            // updates below are skipped.
            IStringTable stringTable = (conToModify.HostParameterSet as IParameterSet2)?.StringTable;

            if (conToModify.HostParameterSet.Contains(lParamId))
            {
                // An existing parameter is reused only if it implements IParameter10; otherwise a
                // new one is added under the same ID.
                retParam = conToModify.HostParameterSet.GetParameter(lParamId) as IParameter10;
            }
            if (retParam != null)
            {
                string oldDataType = retParam.ParamType;
                try
                {
                    if (string.IsNullOrEmpty(oldDataType))
                        oldDataType = "std:" + retParam.BaseType;
                }
                catch { }

                // Types are compared ignoring case, with "std:" plus the base type standing in
                // when ParamType is empty. A change of type or channel type removes the parameter
                // so that it is recreated under the same ID with the new definition.
                if (!stDatatype.Equals(oldDataType, System.StringComparison.InvariantCultureIgnoreCase) || retParam.ChannelType != channelType)
                {
                    conToModify.HostParameterSet.RemoveParameter(lParamId);
                    retParam = null;
                }
            }
            if (retParam == null)
            {
                // Name, access rights and type are passed at creation; the block below re-checks
                // them and also sets description, value and section.
                retParam = conToModify.HostParameterSet.AddParameter(lParamId, stParamName,
                            onlineAccess, offlineAccess, channelType, stDatatype) as IParameter10;
            }
            if (retParam != null && stringTable != null)
            {
                // false selects the offline right and true the online right, and each is written
                // only when it differs.
                if (retParam.GetAccessRight(false) != offlineAccess)
                    retParam.SetAccessRight(false, offlineAccess);
                if (retParam.GetAccessRight(true) != onlineAccess)
                    retParam.SetAccessRight(true, onlineAccess);

                if (retParam.VisibleName != stParamName)
                {
                    retParam.SetName(stringTable.CreateStringRef("", "", stParamName));
                }
                if (!retParam.Description.Equals(stDescription))
                {
                    retParam.SetDescription(stringTable.CreateStringRef("", "", stDescription));
                }

                // Only parameter channels take stValue; IO channels keep their current value.
                if (channelType == ChannelType.Parameters)
                {
                    if (retParam.Value != stValue)
                    {
                        retParam.Value = stValue;
                    }
                }

                // Object.Equals also handles a null section on either side before the parameter is
                // moved.
                if (!Object.Equals(retParam.Section, section))
                {
                    retParam.MoveToSection(section);
                }
            }

            // The result is null when AddParameter's result does not implement IParameter10.
            return retParam;
        }
	}
}
