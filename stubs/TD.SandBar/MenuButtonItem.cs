// Stands in for the TD.SandBar menu library (not served by a registry): a menu entry that is activated by a click.
using System;
using System.Drawing;

namespace TD.SandBar
{
    public class MenuButtonItem : MenuItemBase
    {
        public event EventHandler Activate;

        public Icon Icon { get; set; }

        internal void OnActivate()
        {
            if (Activate != null)
                Activate(this, EventArgs.Empty);
        }
    }
}
