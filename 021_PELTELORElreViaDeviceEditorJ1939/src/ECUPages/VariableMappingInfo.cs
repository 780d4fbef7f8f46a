/*
 * Captures the IO mapping of a parameter as a tree shaped like its data elements. Each node keeps
 * the automatic-address flag, the IEC address and the variable mappings, with one child per
 * sub-element. CreateFromIoChannel reads the tree recursively, DeepCopy duplicates it, and
 * RestoreMappings writes it back onto a parameter, pairing sub-elements with children by index.
 */
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
    public class VariableMappingInfo
    {
        /// <summary>
        /// Only RestoreMapping reads these; it writes the address back only when automatic
        /// addressing is off.
        /// </summary>
        private bool _automaticIecAddress;
        private string _iecAddress;

        public List<VariableMapping> Mappings { get; set; } = new List<VariableMapping>();
        public List<VariableMappingInfo> SubMappings { get; set; } = new List<VariableMappingInfo>();

        /// <summary>
        /// MemberwiseClone carries the two private fields. Both lists are replaced by lists of
        /// copies, so the copy's mappings and children do not change with the original's.
        /// </summary>
        public VariableMappingInfo DeepCopy()
        {
            var copy = (VariableMappingInfo)this.MemberwiseClone();
            copy.Mappings = this.Mappings.Select(mapping => mapping.DeepCopy()).ToList();
            copy.SubMappings = this.SubMappings.Select(mapping => mapping.DeepCopy()).ToList();

            return copy;
        }

        public void RestoreMappings(IParameter ioParam)
        {
            RestoreMapping(ioParam, this);
        }

        private static void RestoreMapping(IDataElement dataelem, VariableMappingInfo mappinginfo)
        {
            // The flag is restored first so the check below reads the restored value; while
            // automatic addressing is on, the stored address is ignored.
            dataelem.IoMapping.AutomaticIecAddress = mappinginfo._automaticIecAddress;
            if (!dataelem.IoMapping.AutomaticIecAddress)
            {
                dataelem.IoMapping.IecAddress = mappinginfo._iecAddress;
            }

            // Existing mappings are removed until none remain, so the stored set replaces them
            // instead of adding to them.
            while (dataelem.IoMapping.VariableMappings.Count > 0)
            {
                dataelem.IoMapping.VariableMappings.RemoveAt(0);
            }

            foreach (var mapping in mappinginfo.Mappings)
            {
                // Id is not written back. DefaultVariable and IoChannelFBInstance are restored
                // only when AddMapping returns an IVariableMapping3.
                var restoredMapping = dataelem.IoMapping.VariableMappings.AddMapping(mapping.Variable, mapping.CreateVariable) as IVariableMapping3;
                if (restoredMapping != null)
                {
                    restoredMapping.DefaultVariable = mapping.DefaultVariable;
                    restoredMapping.IoChannelFBInstance = mapping.IoChannelFBInstance;
                }
            }

            if (dataelem.HasSubElements)
            {
                // Children pair with sub-elements by index, and any surplus on either side is
                // skipped; three sub-elements with two stored children restore only the first two.
                for (var i = 0; i < dataelem.SubElements.Count; i++)
                {
                    if (i >= mappinginfo.SubMappings.Count)
                    {
                        break;
                    }

                    var subitem = dataelem.SubElements[i];
                    var submapping = mappinginfo.SubMappings[i];
                    RestoreMapping(subitem, submapping);
                }
            }
        }

        public static VariableMappingInfo CreateFromIoChannel(IParameter ioParam)
        {
            var mapping = new VariableMappingInfo();

            LoadFromDataElement(ioParam, mapping);

            return mapping;
        }

        private static void LoadFromDataElement(IDataElement dataelem, VariableMappingInfo mappinginfo)
        {
            mappinginfo._automaticIecAddress = dataelem.IoMapping.AutomaticIecAddress;
            mappinginfo._iecAddress = dataelem.IoMapping.IecAddress;
            // foreach casts each entry to IVariableMapping3 before copying it.
            foreach (IVariableMapping3 mapping in dataelem.IoMapping.VariableMappings)
            {
                mappinginfo.Mappings.Add(new VariableMapping(mapping));
            }

            if (dataelem.HasSubElements)
            {
                foreach (IDataElement subelem in dataelem.SubElements)
                {
                    var mapping = new VariableMappingInfo();
                    mappinginfo.SubMappings.Add(mapping);
                    LoadFromDataElement(subelem, mapping);
                }
            }
        }
    }
}
