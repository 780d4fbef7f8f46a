/*
 * Device editor whose single page, the general parameters page, is built on the editor frame
 * supplied by the base class.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using CodeBaseUI.DeviceEditor;
using PELTELOR.ElreVia.Core.Components;

namespace Dnp3.Client.ModulePages
{
    [TypeGuid("{3c3b7119-4e54-4971-9dbc-aabda995ed0d}")]
    public class DnpClientDeviceEditor : AbstractDeviceEditor
    {
        #region Methods
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            AddEditorPages(new DnpClientGeneralParametersPage(DeviceEditorFrame));
        }
        #endregion
    }
}
