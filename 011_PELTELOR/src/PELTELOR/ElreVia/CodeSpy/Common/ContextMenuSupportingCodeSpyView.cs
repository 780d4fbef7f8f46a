/*
 * Gives derived CodeSpy views a right-click menu hosted on a hidden SandBar MenuBar, plus a
 * ready-made Export entry. A subclass calls CreateContextMenu once with its items (for example
 * those from GetExportContextMenuItem) and the controls that should show the menu. Opening the
 * menu raises the virtual _contextMenu_BeforePopup. Choosing Export asks for a file name and calls
 * the virtual Export under a wait cursor. Subclasses override Export and the popup hook to supply
 * real behaviour.
 */
using System;
using TD.SandBar;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.CodeSpy.Common
{
	public class ContextMenuSupportingCodeSpyView : AbstractCodeSpyView, ICloseViewOnClose
	{
		#region Context Menu

		/// <summary>
		/// Creates the top-level context menu.
		/// </summary>
		protected void CreateContextMenu(ToolbarItemBase[] items, params Control[] controls)
		{
			// The menu bar is never shown, since Visible is set to false; it exists only to own
			// the context menu and attach it to controls.
			_menuBar = new MenuBar();
			_contextMenu = new MenuBarItem();

			//
			// menuContext
			// 
			_menuBar.Guid = new Guid("4c81129e-02f3-4122-a7f2-ce1b80756c22");
			_menuBar.Items.AddRange(new ToolbarItemBase[] {
															  _contextMenu});
			_menuBar.Location = new System.Drawing.Point(0, 0);
			_menuBar.MdiButtonDisplay = TD.SandBar.MenuBar.MdiButtonDisplayMode.None;
			_menuBar.Name = "_menuBar";
			_menuBar.OwnerForm = null;
			_menuBar.SetSandBarMenu(_menuBar, _contextMenu);
			_menuBar.Size = new System.Drawing.Size(549, 20);
			_menuBar.Visible = false;
			Controls.Add(_menuBar);

			// With no controls passed, the menu is attached only to the hidden bar itself.
			if (controls != null && controls.Length > 0)
			{
				foreach (Control c in controls)
				{
					_menuBar.SetSandBarMenu(c, _contextMenu);
				}
			}

			_contextMenu.Items.AddRange(items);
			// The handler is virtual, so a subclass is called each time this menu is about to open
			// and can adjust the items added above.
			_contextMenu.BeforePopup += new MenuItemBase.BeforePopupEventHandler(_contextMenu_BeforePopup);
		}

		/// <summary>
		/// Gets a context menu to export a signature
		/// </summary>
		protected ToolbarItemBase[] GetExportContextMenuItem()
		{
			_menuButtonExport = new MenuButtonItem();
			_menuButtonExport.Text = Strings.MenuItemExport;
			_menuButtonExport.Activate +=new EventHandler(_menuButtonExport_Activate);
			
			AssignIcon(_menuButtonExport, Utils.ICON_EXPORT);

			return new ToolbarItemBase[]
				{
					_menuButtonExport
				};
		}

		/// <summary>
		/// Exports a signature
		/// </summary>
		protected virtual void Export(string stFilePath)
		{
			APEnvironment.MessageService.Information("Method Export should be overridden", string.Empty);
		}

		/// <summary>
		/// ContextMenuPopup
		/// </summary>
		protected virtual void _contextMenu_BeforePopup(object sender, MenuPopupEventArgs e)
		{
		}

		/// <summary>
		/// Assigns an icon to a MenuItem.
		/// </summary>
		protected void AssignIcon(MenuButtonItem menuItem, string stIconName)
		{
			if (menuItem != null)
			{
				menuItem.Icon = Utils.GetIcon(stIconName);
			}
		}
		
		#endregion

		#region Context Menu Events

		/// <summary>
		/// Activation of the export menu item
		/// </summary>
		private void _menuButtonExport_Activate(object sender, EventArgs e)
		{
			try 
			{
				string stFilePath = GetFilenameToExport();

				// The wait cursor is set only after the file name is obtained, and the finally
				// block restores the default cursor even when Export throws.
				Cursor = Cursors.WaitCursor ;				
				Export(stFilePath);
			}
			finally	
			{
				Cursor = Cursors.Default ;				
			}
		}

		#endregion

		#region control variables

		/// <summary>
		/// context menu
		/// </summary>
		private MenuBar _menuBar;

		/// <summary>
		/// ContextMenu
		/// </summary>
		private MenuBarItem _contextMenu;

		/// <summary>
		/// ContextMenu Item Export
		/// </summary>
		protected MenuButtonItem _menuButtonExport;

		#endregion
	}
}
