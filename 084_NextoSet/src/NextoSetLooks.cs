/*
 * Wraps the four device predicates of one match criteria object as device looks, each bound to
 * that object, so callers can test a device for the target, bus, CPU or module role.
 */
using CodeObject;

using NetExtensions;

namespace NextoSet
{
  internal class NextoSetLooks : INextoSetLooks
  {
    public NextoSetLooks(INextoSetMatchCriteria criteria)
    {
      Contracts.RequireArgNotNull(criteria, nameof(criteria));

      this.Target = new DeviceLook(criteria.IsTargetDevice);
      this.Bus = new DeviceLook(criteria.IsBusDevice);
      this.Cpu = new DeviceLook(criteria.IsCpuDevice);
      this.Module = new DeviceLook(criteria.IsModuleDevice);
    }

    public IDeviceLook Target { get; }

    public IDeviceLook Bus { get; }

    public IDeviceLook Cpu { get; }

    public IDeviceLook Module { get; }
  }
}
