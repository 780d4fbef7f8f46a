/*
 * Supplies this package's device editor; its CreatePages override adds a single
 * CpuInternalPointsPage built on the editor's DeviceEditorFrame.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;

namespace InternalPoints.ModulePages
{
  [TypeGuid("{133c5e90-0636-4043-a566-90660e0ca157}")]
  public class CpuDeviceEditor : AbstractDeviceEditor
  {
    [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
    protected override void CreatePages()
    {
      AddEditorPages(new CpuInternalPointsPage(DeviceEditorFrame));
    }
  }
}
