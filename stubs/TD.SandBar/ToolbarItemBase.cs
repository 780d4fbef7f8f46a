// Stands in for the TD.SandBar menu library (not served by a registry): the base of the menu items, shown through WinForms menus.
namespace TD.SandBar
{
    public abstract class ToolbarItemBase
    {
        public ToolbarItemBase()
        {
            Enabled = true;
            Visible = true;
        }

        public string Text { get; set; }

        public bool Enabled { get; set; }

        public bool Visible { get; set; }
    }
}
