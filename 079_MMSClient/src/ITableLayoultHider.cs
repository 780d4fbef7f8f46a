/*
 * Contract hiding a TableLayoutPanel's controls; its sender parameter lets it serve as an event
 * handler.
 */
namespace MMS.Client
{
    using System.Windows.Forms;

    public interface ITableLayoultHider
    {
        void HideControlsAfterCollapse(object sender, TableLayoutPanel tableLayoutPanel);
    }
}
