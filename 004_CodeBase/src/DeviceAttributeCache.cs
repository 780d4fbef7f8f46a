using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Extensions;
using System;
using System.Collections.Generic;

namespace CodeBase
{
  public class DeviceAttributeCache
  {
    /// <summary>
    /// Returns null for a null stub or a non-device object; the cache key is the device guid alone,
    /// so a second attribute name for the same device returns the first value cached.
    /// </summary>
    public string GetAttributeValue(IMetaObjectStub stub, string attributeName)
    {
      if ( !( stub != null && typeof( IDeviceObject ).IsAssignableFrom( stub.ObjectType ) ) )
        return null;

      // Opening another project clears the cache, since guids are only looked up within one
      // project.
      if ( this.projectHandle != stub.ProjectHandle )
        this.attributesByDevices.Clear();
      this.projectHandle = stub.ProjectHandle;

      if ( !this.attributesByDevices.TryGetValue( stub.ObjectGuid, out string value ) )
      {
        var device = stub.ToObject<IDeviceObject>();
        value = device.Attributes[attributeName];
        this.attributesByDevices[stub.ObjectGuid] = value;
        return value;
      }
      return value;
    }

    private readonly Dictionary<Guid, string> attributesByDevices = new Dictionary<Guid, string>();
    private int projectHandle = -1;
  }
}
