/*
 * Lets scripts read and change a data element's I/O mapping, meaning its IEC address and the
 * variable mapped to it. Reads go to the live mapping through the wrapper's DataElement on each
 * access, and every change is made inside the wrapper's PerformWithWriteableCopy. Only the first
 * variable mapping is visible through this class. Before a variable is set on an element whose
 * channel is not an input, the parent chain and all descendants are checked so that no overlapping
 * mapping exists.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    internal class ScriptIoMapping : IScriptIoMapping, IScriptIoVariableMapping
    {
        internal readonly ScriptBaseDataElement DataElement;

        internal ScriptIoMapping(ScriptBaseDataElement scriptBaseDataElement)
        {
            DataElement = scriptBaseDataElement;
        }

        internal IIoMapping Mapping { get { return DataElement.DataElement.IoMapping; } }
        internal IVariableMappingCollection MappingCollection { get { return Mapping.VariableMappings; } }

        public bool automatic_iec_address
        {
            get { return Mapping.AutomaticIecAddress; }
            set
            {
                // Skips the write when the flag already has the requested value, so no writeable
                // copy is made for a change that would do nothing.
                if (value == automatic_iec_address)
                    return;
                DataElement.PerformWithWriteableCopy(d => d.IoMapping.AutomaticIecAddress = value);
            }
        }

        public string manual_iec_address
        {
            get { return Mapping.IecAddress; }
            set
            {
                // The address is validated against the channel type and the current address before
                // any copy is made. A null value then switches back to automatic addressing, and
                // any other value turns automatic addressing off and stores the address.
                Common.CheckAddress(value, DataElement.DeviceParameter.channel_type, Mapping.IecAddress);
                DataElement.PerformWithWriteableCopy(d =>
                {
                    if (value == null)
                        d.IoMapping.AutomaticIecAddress = true;
                    else
                    {
                        d.IoMapping.AutomaticIecAddress = false;
                        d.IoMapping.IecAddress = value;
                    }
                });
            }
        }

        /// <summary>
        /// Returns the first variable mapping, or null when there is none; Id, variable,
        /// default_variable and the flags read only this entry, and Id gives -1 when the collection
        /// is empty.
        /// </summary>
        private IVariableMapping First { get
        {
            IVariableMappingCollection mappings = MappingCollection;
            return mappings.Count == 0 ? null : mappings[0];
        } }

        #region IScriptIoVariableMapping

        public long Id { get { IVariableMapping mapping = First;
        return mapping == null ? -1 : mapping.Id; } }

        public string variable
        {
            get
            {
                IVariableMapping mapping = First;
                return mapping == null ? null : mapping.Variable;
            }
            // Handles four cases. With no mapping, a non-empty name adds one and an empty name
            // does nothing. With a mapping, an empty name restores its default variable if it has
            // one and removes the mapping otherwise, while a non-empty name replaces it. A name
            // without a dot is marked as creating a variable and a dotted name as mapping to an
            // existing one. The overlap check runs only when a name is being set.
            set
            {
                Common.CheckVariableName(value);
                DataElement.PerformWithWriteableCopy(de =>
                {
                    IVariableMappingCollection mappings = de.IoMapping.VariableMappings;
                    if (mappings.Count == 0)
                    {
                        if (!string.IsNullOrEmpty(value))
                        {
                            CheckMappingUpAndDown(de);
                            mappings.AddMapping(value, !value.Contains('.'));
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(value))
                        {
                            IVariableMapping2 mapping2 = mappings[0] as IVariableMapping2;
                            if (mapping2 != null && !string.IsNullOrEmpty(mapping2.DefaultVariable))
                            {
                                mapping2.Variable = mapping2.DefaultVariable;
                                return;
                            }
                            mappings.RemoveAt(0);
                        }
                        else
                        {
                            CheckMappingUpAndDown(de);
                            mappings[0].CreateVariable = !value.Contains('.');
                            mappings[0].Variable = value;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Input channels are exempt. For other channel types, any mapping on an ancestor or on any
        /// descendant makes the call throw InvalidOperationException naming that element; the
        /// upward walk follows ParentElement until it is null.
        /// </summary>
        private void CheckMappingUpAndDown(IDataElement de)
        {
            if (DataElement.DeviceParameter.channel_type == ChannelType.Input)
                return;

            //up
            ScriptBaseDataElement parent = DataElement.ParentElement;
            while(parent != null)
            {
                if (parent.DataElement.IoMapping.VariableMappings.Count > 0) 
                    throw new InvalidOperationException(string.Format("There's a colliding mapping with the parent element {0} - outputs must not have overlapping mappings.", parent.DataElement.VisibleName));
                parent = parent.ParentElement;
            }

            //down
            CheckMappingDown(DataElement.DataElement);

        }

        /// <summary>
        /// Recurses depth-first through all sub-elements and stops at the first descendant that has
        /// a variable mapping.
        /// </summary>
        private void CheckMappingDown(IDataElement dataElement)
        {
            if (dataElement.HasSubElements)
            {
                foreach (IDataElement subElement in dataElement.SubElements)
                {
                    if (subElement.IoMapping.VariableMappings.Count > 0)
                        throw new InvalidOperationException(string.Format("There's a colliding mapping with the child element {0} - outputs must not have overlapping mappings.", subElement.VisibleName));
                    CheckMappingDown(subElement);
                }
            }
        }

        public string default_variable { get
        {
            IVariableMapping2 mapping = First as IVariableMapping2;
            return mapping == null ? null : mapping.DefaultVariable;
        } }

        public bool mapping_creates_variable { get
        {
            IVariableMapping mapping = First;
            return mapping != null && mapping.CreateVariable;
        } }

        /// <summary>
        /// Also true when no mapping exists, because mapping_creates_variable is then false.
        /// </summary>
        public bool maps_to_existing_variable { get
        {
            return !mapping_creates_variable;
        } }

        #endregion
        
    }
}
