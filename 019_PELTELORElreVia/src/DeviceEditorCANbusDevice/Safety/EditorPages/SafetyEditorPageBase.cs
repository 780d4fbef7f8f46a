/*
 * Supplies the vertical-tab appearance for safety editor pages: no tooltip text, an empty
 * background colour and a yellow marker colour.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages;

using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.EditorPages
{
    public class SafetyEditorPageBase : EditorPageBase, IVerticalTabPageAppearance
    {
        public string ToolTipText
        {
            get { return "";  }
        }

        public Color BackgroundColor { get; set; } = Color.Empty;

        public Color MarkerColor { get; set; } = Color.Yellow;
    }
}
