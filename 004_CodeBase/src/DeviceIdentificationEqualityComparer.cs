/*
 * Compares device identifications by type, case-insensitive id and version, adding the module id
 * when both sides are module identifications.
 */
using PELTELOR.ElreVia.Core.Device;
using NetExtensions;
using System;
using System.Collections.Generic;

namespace CodeBase
{
  public class DeviceIdentificationEqualityComparer : IEqualityComparer<IDeviceIdentification>
  {
    public bool Equals(IDeviceIdentification x, IDeviceIdentification y)
    {
      if ( x == null && y == null ) return true;
      // A null paired with a non-null value is unequal, and so is a module identification paired
      // with a plain one.
      if ( x == null ^ y == null ) return false;
      var ma = x as IModuleIdentification;
      var mb = y as IModuleIdentification;
      if ( ma != null && mb != null ) return EqualsModuleIdentification(ma, mb);
      if ( ma != null ^ mb != null ) return false;
      return EqualsDeviceIdentification(x, y);
    }

    public int GetHashCode(IDeviceIdentification obj)
    {
      obj.RequireArgNotNull(nameof(obj));
      // Id, version and module id are upper-cased before hashing, so values that differ only in
      // letter case hash alike; for example, "ab" and "AB" give the same hash.
      int hash = 17;
      hash = (hash * 23) ^ obj.Type.GetHashCode();
      hash = (hash * 23) ^ obj.Id.ToUpperInvariant().GetHashCode();
      hash = (hash * 23) ^ obj.Version.ToUpperInvariant().GetHashCode();
      if ( obj is IModuleIdentification m )
        hash = (hash * 23) ^ m.ModuleId.ToUpperInvariant().GetHashCode();
      return hash;
    }

    #region Helpers

    private static readonly StringComparer StrCmp = StringComparer.OrdinalIgnoreCase;

    private static bool EqualsDeviceIdentification(IDeviceIdentification x, IDeviceIdentification y)
    {
      // Versions are compared through DeviceHelper.EqualVersion rather than as plain strings.
      return x.Type == y.Type && StrCmp.Equals(x.Id, y.Id) && DeviceHelper.EqualVersion(x.Version, y.Version);
    }

    private static bool EqualsModuleIdentification(IModuleIdentification x, IModuleIdentification y)
    {
      return EqualsDeviceIdentification(x, y) && StrCmp.Equals(x.ModuleId, y.ModuleId);
    }

    #endregion
  }
}
