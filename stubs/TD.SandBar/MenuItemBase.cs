// Stands in for the TD.SandBar menu library (not served by a registry): a menu item that holds sub-items and tells before it opens.
using System.Collections.Generic;

namespace TD.SandBar
{
    public abstract class MenuItemBase : ToolbarItemBase
    {
        public delegate void BeforePopupEventHandler(object sender, MenuPopupEventArgs e);

        public event BeforePopupEventHandler BeforePopup;

        private readonly ToolbarItemCollection _items = new ToolbarItemCollection();

        public ToolbarItemCollection Items
        {
            get { return _items; }
        }

        internal void OnBeforePopup()
        {
            if (BeforePopup != null)
                BeforePopup(this, new MenuPopupEventArgs());
        }
    }

    public class ToolbarItemCollection : List<ToolbarItemBase>
    {
    }
}
