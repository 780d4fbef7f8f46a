// Stands in for the TD.SandBar menu library (not served by a registry): a menu bar whose menus open as WinForms context menus on the controls they are set on.
using System;
using System.Windows.Forms;

namespace TD.SandBar
{
    public class MenuBar : Control
    {
        public enum MdiButtonDisplayMode
        {
            None,
            NoButton
        }

        private readonly ToolbarItemCollection _items = new ToolbarItemCollection();

        public Guid Guid { get; set; }

        public ToolbarItemCollection Items
        {
            get { return _items; }
        }

        public MdiButtonDisplayMode MdiButtonDisplay { get; set; }

        public TopLevelMenuItemBase.MenuAnimation MenuAnimation { get; set; }

        public bool Movable { get; set; }

        public bool Tearable { get; set; }

        public bool ShowMdiSystemMenu { get; set; }

        public Form OwnerForm { get; set; }

        public WhidbeyRenderer Renderer { get; set; }

        /// <summary>Makes the menu open on the control: before it opens, the menu's BeforePopup is raised and its entries are built anew.</summary>
        public void SetSandBarMenu(Control control, MenuBarItem menu)
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            strip.Opening += delegate
            {
                menu.OnBeforePopup();
                strip.Items.Clear();
                foreach (ToolbarItemBase item in menu.Items)
                {
                    MenuButtonItem button = item as MenuButtonItem;
                    ToolStripMenuItem entry = new ToolStripMenuItem(item.Text);
                    entry.Enabled = item.Enabled;
                    entry.Visible = item.Visible;
                    if (button != null)
                    {
                        if (button.Icon != null)
                            entry.Image = button.Icon.ToBitmap();
                        entry.Click += delegate { button.OnActivate(); };
                    }
                    strip.Items.Add(entry);
                }
            };
            control.ContextMenuStrip = strip;
        }
    }
}
