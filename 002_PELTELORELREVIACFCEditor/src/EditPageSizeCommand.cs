/*
 * Lets the user change the CFC page size and margin, and optionally store them as defaults.
 * CreateBatchArguments reads the focused editor's current page size, shows EditPageSizeDialog
 * prefilled with it, and turns the accepted values into four strings. ExecuteBatch parses those
 * strings back and applies them. The command never appears in context menus, and elsewhere only
 * while enabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.CFCEditor
{
	[TypeGuid("{26D06A2D-442E-42A1-AF76-0343579319CC}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_edit_page_size.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/edit_page_size.htm")]
	public class EditPageSizeCommand : IStandardCommand
	{

		/// <summary>
		/// The dialog is prefilled with the focused editor's current size and margin. Any dialog
		/// result other than OK returns null instead of arguments.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			Size sheetSize;
			int margin;
			Common.FocusedCFCEditor.GetCurrentPageSize(out sheetSize, out margin);

			var dialog = new EditPageSizeDialog();
			dialog.Initialize(sheetSize, margin);
			if (dialog.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
				return null;

			// Order is width, height, margin, set-as-default, and ExecuteBatch reads the same
			// positions. The bool is written as "True" or "False", which bool.TryParse accepts.
			return new[]
			{
				dialog.PageSize.Width.ToString(),
				dialog.PageSize.Height.ToString(),
				dialog.MarginWidth.ToString(),
				dialog.SetAsDefault.ToString()
			};
		}
		public void AddedToUI()
		{
		}
		public void RemovedFromUI()
		{
		}
		public Guid Category
		{
			get { return CFCCommandCategory.TypeGuid; }
		}

		public string Name
		{
			get { return Strings.EditPageSizeCommand_Name; }
		}

		public string Description
		{
			get { return Strings.EditPageSizeCommand_Description; }
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		public Icon LargeIcon
		{
			get { return null; }
		}

		public bool Enabled
		{
			get
			{
				var editor = Common.FocusedCFCEditor;
				return editor != null && editor.CanEditPageSize;
			}
		}
		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
				return false;
			return Common.IsEditingCFCObject && Enabled;
		}
		private static readonly string[] BATCH_COMMAND = { "cfc", "editpagesize" };

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length < 4)
				throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 4);
			if (arguments.Length > 4)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 4);
			// The first three arguments must parse as int, and a failure reports its index; a
			// non-numeric margin, for example, reports index 2.
			var numbers = new int[3];
			for (int i = 0; i < 3; i++)
				if (!int.TryParse(arguments[i], out numbers[i]))
					throw new BatchWrongArgumentTypeException(this.BatchCommand, i, "int");

			bool setAsDefault;
			if (!bool.TryParse(arguments[3], out setAsDefault))
				throw new BatchWrongArgumentTypeException(this.BatchCommand, 3, "bool");

			var editor = Common.FocusedCFCEditor;
			if (editor != null)
				editor.SetCurrentPageSize(new Size(numbers[0], numbers[1]), numbers[2]);
			// Defaults are stored whenever setAsDefault is true, whether or not an editor was
			// focused. For example, "800","600","20","True" sets an 800 by 600 page with margin 20
			// and saves those three values as defaults.
			if (setAsDefault)
			{
				OptionsHelper.DefaultPageWidth = numbers[0];
				OptionsHelper.DefaultPageHeight = numbers[1];
				OptionsHelper.DefaultMarginWidth = numbers[2];
			}
		}
	}
}
