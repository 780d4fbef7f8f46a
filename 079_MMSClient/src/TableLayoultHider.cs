/*
 * Switches the table row that holds the event's sender control to AutoSize height.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace MMS.Client
{
    [TypeGuid("{42516646-994D-4615-9EA2-F5765FF69D75}")]
    public class TableLayoultHider : ITableLayoultHider
    {
        public void HideControlsAfterCollapse(object sender, TableLayoutPanel tableLayoutPanel)
        {
            if (!(sender is Control control) || tableLayoutPanel == null)
                return;

            var controlPosition = tableLayoutPanel.GetPositionFromControl(control);

            // GetPositionFromControl yields -1 for a control that is not in the panel, and
            // RowStyles can hold fewer entries than there are rows, so both bounds are checked.
            if (controlPosition.Row >= 0 && controlPosition.Row < tableLayoutPanel.RowStyles.Count)
            {
                tableLayoutPanel.RowStyles[controlPosition.Row].SizeType = SizeType.AutoSize;
            }
        }
    }
}
