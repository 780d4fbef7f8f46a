/*
 * Lets the user edit the CFC working sheet: whether the canvas has explicit dimensions, its width
 * and height, and an X/Y offset. CreateBatchArguments reads the focused editor's current settings,
 * shows EditWorkingSheetDialog and encodes the result as four integer strings. ExecuteBatch
 * decodes them and applies them to the focused editor. The command is never shown in context
 * menus, and elsewhere only while enabled.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CFCEditor
{
	[TypeGuid("{607B5A49-16BF-4948-812D-33B24CCD20EA}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_edit_working_sheet.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Edit_Working_Sheet.htm")]
	public class EditWorkingSheetCommand : IStandardCommand
	{
		public string[] CreateBatchArguments()
		{
			bool unsizedCanvas;
			Size canvasSize;
			Rectangle boundingBox;
			Common.FocusedCFCEditor.GetCurrentWorkingSheetSettings(out unsizedCanvas, out canvasSize, out boundingBox);

			var dialog = new EditWorkingSheetDialog();
			// The dialog takes an explicit-dimensions flag, so the editor's unsized flag is
			// inverted here.
			dialog.Initialize(!unsizedCanvas, canvasSize.Width, canvasSize.Height, boundingBox);
			if (dialog.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
				return null;

			// A canvas without explicit dimensions is encoded as width and height 0, which
			// ExecuteBatch decodes back to an unsized canvas.
			return new[] {
				dialog.ExplicitDimensions ? dialog.CanvasWidth.ToString() : "0",
				dialog.ExplicitDimensions ? dialog.CanvasHeight.ToString() : "0",
				dialog.XOffset.ToString(),
				dialog.YOffset.ToString()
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
			get { return Strings.EditWorkingSheetCommand_Name; }
		}

		public string Description
		{
			get { return Strings.EditWorkingSheetCommand_Description; }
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
				return editor != null && editor.CanEditWorkingSheet;
			}
		}
		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
				return false;
			return Common.IsEditingCFCObject && Enabled;
		}

		private static readonly string[] BATCH_COMMAND = { "cfc", "editworkingsheet" };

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
			// All four arguments must parse as int, and a failure reports the index of the first
			// bad one.
			int[] numbers = new int[4];
			for (int i = 0; i < 4; i++)
				if (!int.TryParse(arguments[i], out numbers[i]))
					throw new BatchWrongArgumentTypeException(this.BatchCommand, i, "int");

			var editor = Common.FocusedCFCEditor;
			// Only both dimensions at 0 mean unsized. "0","0","10","20" gives an unsized 0 by 0
			// canvas offset to (10, 20), while "500","0",... counts as sized because only one
			// dimension is 0.
			if (editor != null)
				editor.SetCurrentWorkingSheetSettings(numbers[0] == 0 && numbers[1] == 0, new Size(numbers[0], numbers[1]), new Point(numbers[2], numbers[3]));
		}
	}
}
