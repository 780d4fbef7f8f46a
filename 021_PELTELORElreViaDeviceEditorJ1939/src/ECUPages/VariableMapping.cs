/*
 * Copies one variable mapping's values into a standalone object; VariableMappingInfo collects
 * these when reading a channel's mappings and reads them back when restoring.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
    public class VariableMapping : IVariableMapping3
    {
        public VariableMapping()
        {
        }
        public VariableMapping(IVariableMapping3 mapping)
        {
            this.DefaultVariable = mapping.DefaultVariable;
            this.Variable = mapping.Variable;
            this.CreateVariable = mapping.CreateVariable;
            this.Id = mapping.Id;
            this.IoChannelFBInstance = mapping.IoChannelFBInstance;
        }
        public VariableMapping DeepCopy()
        {
            return new VariableMapping(this);
        }

        public string DefaultVariable { get; set; }
        public bool CreateVariable { get; set; }
        public string Variable { get; set; }
        /// <summary>
        /// Get-only, so only the copy constructor sets it; a default-constructed instance has Id 0.
        /// </summary>
        public long Id { get; }
        public string IoChannelFBInstance { get; set; }
    }
}
