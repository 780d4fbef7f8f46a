/*
 * Declares deriving an address range filter from a given mapping.
 */
namespace ChannelAddressAllocator
{
  public interface IRangeFilterHelper
  {
    AddressRange CreateRangeFilter(Mapping mapping);
  }
}
