/*
 * Supplies the device editor for MMS client devices: the factory claims matching devices and
 * creates an editor whose only page is the general parameters page bound to the editor frame.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using CodeBaseUI.DeviceEditor;
using CodeObject;

namespace MMS.Client.ModulePages
{
  internal class MmsClientDeviceEditor : AbstractDeviceEditor
  {
    protected override void CreatePages()
    {
      AddEditorPages(new MmsClientGeneralParametersPage(DeviceEditorFrame));
    }
  }

  [TypeGuid("{2BB54E62-6CA6-4D51-B3E6-B56029291BED}")]
  public class MmsClientDeviceEditorFactory : IDeviceEditorFactory
  {
    public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
    {
      return new MmsClientDeviceEditor();
    }

    public int GetMatch(IDeviceObject deviceObject)
    {
      // Matching devices score 1000 and all others -1; Create ignores its arguments.
      if (!Devicer.IsDevice(deviceObject.DeviceIdentification, MmsConstants.ClientDeviceType, MmsConstants.ClientDeviceId))
      {
        return -1;
      }

      return 1000;
    }
  }
}
