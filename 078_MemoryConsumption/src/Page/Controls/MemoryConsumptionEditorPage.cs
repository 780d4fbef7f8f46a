/*
 * Editor page that owns one MemoryConsumptionControl, created in the constructor and disposed with
 * the page. It is shown under the localized page name, with no icon and the fixed identifier
 * "MemoryConsumption".
 */
namespace MemoryConsumption.Page.Controls
{
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.DeviceEditor;
    using MemoryConsumption.Resources;

    internal class MemoryConsumptionEditorPage : IEditorPage, IEditorPageAppearance
    {
        private readonly MemoryConsumptionControl control;

        public MemoryConsumptionEditorPage()
        {
            this.control = new MemoryConsumptionControl();
        }

        public string PageName => Strings.PageName;

        public Icon Icon => null;

        public Control Control => this.control;

        public string PageIdentifier => "MemoryConsumption";

        public void Dispose()
        {
            // The page owns the control, so it must not be used again after Dispose.
            this.control.Dispose();
        }
    }
}
