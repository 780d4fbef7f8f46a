using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ObjectTypes;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Extensions;
using DeviceBinding;
using DeviceMatchProvider = InternalPoints.Bindings.Matches.CpuInternalPointsMatchProvider;

namespace InternalPoints.ModulePages
{
  [TypeGuid("{871bd8cf-f837-4ff3-ba51-630f017205b5}")]
  public class CpuDeviceEditorFactory : IDeviceEditorFactory
  {
    /// <summary>
    /// Built once for all factory instances, so matches resolved at that first use are reused for
    /// the rest of the session.
    /// </summary>
    private static readonly IDeviceMatchProvider DeviceMatchProvider = new DeviceMatchProvider();

    #region IDeviceEditorFactory Members
    /// <summary>
    /// Creates the editor.
    /// </summary>
    /// <param name="deviceObject">The device object.</param>
    /// <param name="paramFilter">The param filter.</param>
    public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
    {
      return new CpuDeviceEditor();
    }

    /// <summary>
    /// determines whether a given device object has the same type as the objects this factory deals with
    /// </summary>
    /// <param name="deviceObject">The device object.</param>
    /// <returns>a value greater than 0 if this factory would create an editor object for a device of the type represented by the given metaobject, -1 if it doesn't.</returns>
    public int GetMatch(IDeviceObject deviceObject)
    {
      // Any single match is enough; with no matches registered the factory never claims a device.
      foreach (var deviceMatch in DeviceMatchProvider.DeviceMatches)
      {
        if (deviceMatch.IsMatch(deviceObject))
        {
          // A fixed positive score; the host uses it to pick this factory over others that return
          // lower values for the same device.
          return 1000;
        }
      }

      // Declines the device so another factory can provide its editor.
      return -1;
    }
    #endregion


  }
}
