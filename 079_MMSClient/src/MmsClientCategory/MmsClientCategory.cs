/*
 * Describes the MMS client device category: a localized name and description, a fixed numeric
 * category id, a fixed parent category GUID, and no icons, since both icon getters return null.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace MMS.Client.MmsClientCategory
{
  [TypeGuid("{57140fbb-1f0f-4dcf-a96c-cc5ba40d4333}")]
  public class MmsClientCategory : IDeviceCategory
  {
    public string Name
    {
      get { return Strings.MmsClientCategoryName; }
    }

    private const int CategoryId = 43320;
    public int Category
    {
      get { return CategoryId; }
    }

    public string Description
    {
      get { return Strings.MMSClient; }
    }

    public virtual Icon LargeIcon
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// A new Guid is parsed on every read, but its value is always the same.
    /// </summary>
    public virtual Guid ParentDeviceCategory
    {
      get
      {
        return new Guid("{57140fbb-1f0f-4dcf-a96c-cc5ba40d40cd}");
      }
    }

    public virtual Icon SmallIcon
    {
      get
      {
        return null;
      }
    }
  }
}
