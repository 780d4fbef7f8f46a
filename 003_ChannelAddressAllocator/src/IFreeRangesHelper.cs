/*
 * Declares finding free address ranges for a mapping within a filter range.
 */
using System.Collections.Generic;

namespace ChannelAddressAllocator
{
  public interface IFreeRangesHelper
  {
    IEnumerable<AddressRange> FindFreeRanges(MappingRegistries registries, Mapping mapping, AddressRange rangeFilter);
  }
}
