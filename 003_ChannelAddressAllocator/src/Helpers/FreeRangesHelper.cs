/*
 * Finds the gaps left between placed mappings inside an address filter. Mappings of the same
 * channel type that lie fully in the filter are sorted by start address and walked once, while a
 * cursor tracks the first unused bit. Every gap before a mapping, and the tail up to the filter
 * end, is yielded as a free range.
 */
namespace ChannelAddressAllocator.Helpers
{
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Helper class that facilitates the search for free ranges within address ranges.
    /// </summary>
    [TypeGuid("{29733259-B3F3-41F8-B4E4-D70006B5D2BE}")]
    public sealed class FreeRangesHelper : IFreeRangesHelper
    {
        /// <inheritdoc />
        public IEnumerable<AddressRange> FindFreeRanges(
            MappingRegistries registries,
            Mapping mapping,
            AddressRange rangeFilter)
        {
            var mappingRegistry = registries.EnsurePlcRegistryExists(mapping.DeviceStub);
            return this.FindFreeRanges(mappingRegistry, mapping, rangeFilter);
        }

        /// <inheritdoc />
        public IEnumerable<AddressRange> FindFreeRanges(
            MappingRegistry mappingRegistry,
            Mapping mapping,
            AddressRange rangeFilter)
        {
            var freeRangeStart = rangeFilter.StartRange;
            var deviceMappings = this.GetMappingsWithinSearchRange(
                mappingRegistry, mapping, rangeFilter);
            foreach (var deviceMapping in deviceMappings)
            {
                var mappingStart = deviceMapping.StartIecVar;
                // The start is switched to bit size so that comparing it with, and subtracting
                // from, the bit-level cursor works bit by bit.
                mappingStart.ChangeSize('X');
                if (freeRangeStart < mappingStart)
                {
                    yield return new AddressRange(freeRangeStart, mappingStart - 1);
                }

                // The cursor jumps past the mapping's last bit, so the next gap begins right after
                // it.
                freeRangeStart = mappingStart + deviceMapping.SizeInBits;
            }

            // The final free range runs to the filter end, which is its last bit.
            if (freeRangeStart <= rangeFilter.EndRange)
            {
                yield return new AddressRange(freeRangeStart, rangeFilter.EndRange);
            }
        }

        private IEnumerable<Mapping> GetMappingsWithinSearchRange(
            MappingRegistry mappingRegistry,
            Mapping mapping,
            AddressRange rangeFilter)
        {
            var overlappingMappings = mappingRegistry.Mappings
                .Where(deviceMapping => deviceMapping.ChannelType == mapping.ChannelType)
                .Where(deviceMapping => rangeFilter.IsMappingContainedInRange(
                    deviceMapping.StartIecVar, deviceMapping.SizeInBits));

            // The key weights the byte address by ten and adds the bit, so %IX4.3 sorts as 43 and
            // %IX5.0 as 50. Because bits run 0 to 7, the byte always dominates, and byte-sized
            // starts count as bit 0.
            return overlappingMappings.OrderBy(deviceMapping =>
                deviceMapping.StartIecVar.Address * 10 +
                (deviceMapping.StartIecVar.IsBit
                    ? deviceMapping.StartIecVar.Bit
                    : 0));
        }
    }
}
