/*
 * Declares building mapping registries from a list of affected devices.
 */
using System.Collections.Generic;

namespace ChannelAddressAllocator
{
  public interface IMappingRegistriesHelper
  {
    MappingRegistries CreateRegistries(List<AffectedDevice> affectedDevices);
  }
}
