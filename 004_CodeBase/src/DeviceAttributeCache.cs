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
    /// Returns null for a null stub or a non-device object; the cache key is the device guid together
    /// with the attribute name, so each attribute of a device is cached separately.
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

      var key = Tuple.Create( stub.ObjectGuid, attributeName );
      if ( !this.attributesByDevices.TryGetValue( key, out string value ) )
      {
        var device = stub.ToObject<IDeviceObject>();
        value = device.Attributes[attributeName];
        this.attributesByDevices[key] = value;
        return value;
      }
      return value;
    }

    private readonly Dictionary<Tuple<Guid, string>, string> attributesByDevices = new Dictionary<Tuple<Guid, string>, string>();
    private int projectHandle = -1;
  }
}
