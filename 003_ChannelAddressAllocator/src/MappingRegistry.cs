namespace ChannelAddressAllocator
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Class that describes allocator registry.
    /// </summary>
    public sealed class MappingRegistry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MappingRegistry"/> class.
        /// </summary>
        /// <param name="plcStub">Plc stub.</param>
        /// <param name="mappings">IEC address mappings.</param>
        public MappingRegistry(
            IMetaObjectStub plcStub,
            IEnumerable<Mapping> mappings)
        {
            this.PlcStub = plcStub;
            this.Mappings = new List<Mapping>();
            // Mappings go through AddMapping, so the ones passed to the constructor are normalised
            // the same way as those added later.
            this.AddMappings(mappings);
        }

        /// <summary>
        /// Gets or sets PLC device stub.
        /// </summary>
        public IMetaObjectStub PlcStub { get; set; }

        /// <summary>
        /// Gets IEC address mappings.
        /// </summary>
        public List<Mapping> Mappings { get; private set; }

        /// <summary>
        /// Adds allocation to registry.
        /// </summary>
        /// <param name="mapping">IEC address mapping.</param>
        public void AddMapping(Mapping mapping)
        {
            // Every start address is converted to bit size when stored, so registry entries can be
            // compared bit by bit. A mapping without a start address is added unchanged.
            mapping.StartIecVar?.ChangeSize('X');
            this.Mappings.Add(mapping);
        }

        /// <summary>
        /// Adds allocations to registry.
        /// </summary>
        /// <param name="mappings">IEC address mappings.</param>
        public void AddMappings(IEnumerable<Mapping> mappings)
        {
            foreach (var mapping in mappings)
            {
                this.AddMapping(mapping);
            }
        }
    }
}
