/*
 * Declares getting a memory end address for a stub, picking input memory by flag.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using Nexto.CodeObjectExtended;

namespace ChannelAddressAllocator
{
  public interface ITargetSettingsHelper
  {
    int GetMemoryEndAddress(IMetaObjectStub referenceStub, bool inputMemory);
  }
}
