/*
 * Defines the CFC editor's menu commands for editing block parameters, resetting and removing
 * pins, setting execution order and connecting selected pins. No command keeps state of its own.
 * Each property and action looks up Common.FocusedCFCEditor when it is read, so enablement,
 * visibility and execution follow whichever CFC editor has focus. CreateBatchArguments builds the
 * argument strings, and ExecuteBatch checks their count and type before passing them to the
 * focused editor. AbstractCFCExecutionOrderCommand holds a shared visibility rule that hides
 * execution-order commands unless the edited object uses the legacy execution order.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.CFCEditor
{
	#region EditParametersCommand
	[TypeGuid("{EC69198B-62CC-4fc8-BF25-9D9B5FE0CF5E}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_edit_parameters.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Edit_Parameters.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Edit_Parameters....htm")]
	public class EditParametersCommand : IStandardCommand
	{
		#region IBatchCommand Members
		/// <summary>
		/// Batch command path. ExecuteBatch reports it in argument-count errors, and the
		/// BatchCommand property returns this same array.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "cfc", "editparameters" };

		/// <summary>
		/// Returns the single item id argument that ExecuteBatch demands; -1 is passed, as in Enabled,
		/// so no particular block is named.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[] { (-1L).ToString() };
		}
		#endregion

		#region IStandardCommand Members

		public string ToolTipText
		{
			get
			{
				return this.Name;
			}
		}

		/// <summary>
		/// In a context menu the command shows whenever any CFC editor has focus; elsewhere it
		/// shows while a CFC object is being edited. Visibility does not depend on Enabled, so the
		/// entry can show while disabled.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			//see IsVisible() in ICommand
			if (bContextMenu)
				return Common.FocusedCFCEditor != null;
			else
				return Common.IsEditingCFCObject;
		}
		/// <summary>
		/// Reuses SmallIcon, which is null for this command, so both icon sizes are null.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		public string Description
		{
			get
			{
				return Strings.EditParametersCommand_Description;
			}
		}

		public string Name
		{
			get
			{
				return Strings.EditParametersCommand_Name;
			}
		}
		public bool Enabled
		{
			get
			{
				var editor = Common.FocusedCFCEditor;
				// Passing -1 asks whether parameters can be edited without naming a particular
				// block, matching the argument that CreateBatchArguments produces.
				return editor != null && editor.CanEditParameters(-1);
			}
		}

		/// <summary>
		/// Expects exactly one argument, an item id that parses as long. Too few, too many or
		/// non-numeric text throws before the editor is touched. For example, the "-1" from
		/// CreateBatchArguments parses to -1 and is handed to EditParameters.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(BATCH_COMMAND, arguments.Length, 1);
			if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 1);

			long itemId;
			if (!long.TryParse(arguments[0], out itemId))
				throw new ArgumentException("ItemId is not of type long.");

			// The null-conditional call makes execution do nothing when no CFC editor has focus at
			// run time.
			Common.FocusedCFCEditor?.EditParameters(itemId);
		}
		public void AddedToUI()
		{
		}
		public Icon SmallIcon
		{
			get
			{
				return null;
			}
		}
		public void RemovedFromUI()
		{
		}
		public Guid Category
		{
			get
			{
				return CFCCommandCategory.TypeGuid;
			}
		}
		#endregion

		#region ICommand Members

		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		#endregion

	}
	#endregion

	#region ResetPinsCommand
	[TypeGuid("{E254A5B9-46B4-4e09-95D2-1CBA49FB7929}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_reset_pins.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Reset_Pins.htm")]
	public class ResetPinsCommand : IStandardCommand
	{
		#region IBatchCommand Members
		private static readonly string[] BATCH_COMMAND = { "cfc", "resetpins" };

		/// <summary>
		/// Reset pins takes no arguments, so the array is empty; ExecuteBatch rejects any non-empty
		/// array.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}
		#endregion

		#region IStandardCommand Members

		public string ToolTipText
		{
			get
			{
				return this.Name;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			//see IsVisible() in ICommand
			if (bContextMenu)
				return Common.FocusedCFCEditor != null;
			else
				return Common.IsEditingCFCObject;
		}

		public Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		public string Description
		{
			get
			{
				return Strings.ResetPinsCommand_Description;
			}
		}

		public string Name
		{
			get
			{
				return Strings.ResetPinsCommand_Name;
			}
		}

		public bool Enabled
		{
			get
			{
				var editor = Common.FocusedCFCEditor;
				return editor != null && editor.CanResetPins;
			}
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

			// ResetPins is given null here; what null selects is decided by the editor.
			var editor = Common.FocusedCFCEditor;
			if (editor != null)
				editor.ResetPins(null);
		}
		public void AddedToUI()
		{
		}
		public Icon SmallIcon
		{
			get
			{
				// The icon is requested from the resource manager on each read, as an embedded
				// resource looked up relative to this type.
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.ResetPinsSmall.ico");
			}
		}
		public void RemovedFromUI()
		{
		}
		public Guid Category
		{
			get
			{
				return CFCCommandCategory.TypeGuid;
			}
		}
		#endregion

		#region ICommand Members

		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		#endregion

	}
	#endregion

	#region RemoveUnusedPinsCommand
	[TypeGuid("{C812F0EE-5F4E-4de8-BBEA-0C620EFF4A96}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_remove_unused_pins.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Remove_unused_pins.htm")]
	public class RemoveUnusedPinsCommand : IStandardCommand
	{
		#region IBatchCommand Members
		private static readonly string[] BATCH_COMMAND = { "cfc", "removeunusedpins" };

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}
		#endregion

		#region IStandardCommand Members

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
			get { return Strings.RemoveUnusedPinsCommand_Name; }
		}

		public string Description
		{
			get { return Strings.RemoveUnusedPinsCommand_Description; }
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager
					.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.RemoveUnusedPinsSmall.ico");
			}
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public bool Enabled
		{
			get
			{
				var editor = Common.FocusedCFCEditor;
				return editor != null && editor.CanRemoveUnusedPins;
			}
		}

		/// <summary>
		/// Same visibility rule as the other pin commands: any focused CFC editor for context
		/// menus, otherwise an edited CFC object.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			//see IsVisible() in ICommand
			if (bContextMenu)
				return Common.FocusedCFCEditor != null;
			return Common.IsEditingCFCObject;
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// Accepts only a non-null empty array, then removes unused pins on the focused editor if
		/// one has focus.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			var editor = Common.FocusedCFCEditor;
			if (editor != null)
				editor.RemoveUnusedPins();
		}
		#endregion


	}
	#endregion

	#region AbstractCFCExecutionOrderCommand
	/// <summary>
	/// Base for commands that change block execution order. It fixes the category, the empty UI
	/// hooks and a shared IsVisible, and leaves names, icons, enablement and batch handling to
	/// subclasses.
	/// </summary>
	public abstract class AbstractCFCExecutionOrderCommand : IStandardCommand
	{
		#region IStandardCommand Members
		public Guid Category
		{
			get { return CFCCommandCategory.TypeGuid; }
		}

		public void AddedToUI()
		{
		}

		/// <summary>
		/// In both branches the command is hidden when the relevant editor object does not use the
		/// legacy execution order.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			//see IsVisible() in ICommand
			if (bContextMenu)
			{
				// In a context menu with a focused CFC editor, visibility equals
				// UseLegacyExecutionOrder for that editor's project and object. With no focused
				// editor, control falls through to return false.
				var editor = Common.FocusedCFCEditor;
				if (editor != null)
					return Common.UseLegacyExecutionOrder(editor.ProjectHandle, editor.ObjectGuid);
			}
			else
			{
				var isEditingCFCObject = Common.IsEditingCFCObject;
				// Outside a context menu, the editor view in front is checked rather than the
				// focused CFC editor.
				var edView = APEnvironment.Engine.Frame.EditorViewInFront;
				if (edView != null && isEditingCFCObject)
				{
					//should only be shown if the editor object uses LegacyExecutionOrder
					return Common.UseLegacyExecutionOrder(edView.Editor.ProjectHandle, edView.Editor.ObjectGuid);
				}
				// Reached when no editor view is in front or no CFC object is being edited. For
				// example, with no view in front but IsEditingCFCObject true, this returns true
				// without the legacy check.
				return isEditingCFCObject;
			}
			return false;
		}
		public abstract Icon LargeIcon { get; }
		public abstract string Description { get; }
		public abstract bool Enabled { get; }
		public abstract string Name { get; }
		public abstract Icon SmallIcon { get; }
		public abstract string ToolTipText { get; }
		public abstract string[] CreateBatchArguments();
		public void RemovedFromUI()
		{
		}
		#endregion

		#region ICommand Members
		public abstract string[] BatchCommand { get; }
		public abstract void ExecuteBatch(string[] arguments);
		#endregion

	}
	#endregion

	#region SetExecutionOrderCommand
	[TypeGuid("{DCF1CB68-C372-4898-AFE5-ABEDC50BA9C8}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_set_execution_order.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Set_Execution_Order.htm")]
	public class SetExecutionOrderCommand : AbstractCFCExecutionOrderCommand
	{
		/// <summary>
		/// Asks the focused editor for an order through SelectExecutionOrder. A negative result, or
		/// no focused editor, returns null instead of arguments; a selected order of 3 gives the
		/// single argument "3".
		/// </summary>
		public override string[] CreateBatchArguments()
		{
			var editor = Common.FocusedCFCEditor;
			if (editor != null)
			{
				var executionOrder = editor.SelectExecutionOrder();
				if (executionOrder >= 0)
					return new[] { executionOrder.ToString() };
			}
			return null;
		}
		#region IStandardCommand Members

		public override string Name
		{
			get { return Strings.SetExecutionOrderCommand_Name; }
		}

		public override string Description
		{
			get { return Strings.SetExecutionOrderCommand_Description; }
		}

		public override string ToolTipText
		{
			get { return Name; }
		}

		public override Icon SmallIcon
		{
			get { return null; }
		}

		public override Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public override bool Enabled
		{
			get
			{
				var editor = Common.FocusedCFCEditor;
				return editor != null && editor.CanSetExecutionOrder;
			}
		}
		#endregion

		#region ICommand Members
		private static readonly string[] BATCH_COMMAND = { "cfc", "setexecutionorder" };

		public override string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// Requires exactly one argument that parses as int, and reports a wrong type at index 0
		/// otherwise. The value is then applied only if an editor has focus.
		/// </summary>
		public override void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 1);
			if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 1);
			int executionOrder;
			if (!int.TryParse(arguments[0], out executionOrder))
				throw new BatchWrongArgumentTypeException(this.BatchCommand, 0, "int");

			var editor = Common.FocusedCFCEditor;
			if (editor != null)
				editor.SetExecutionOrder(executionOrder);
		}
		#endregion


	}
	#endregion

	#region ConnectSelectedPinsCommand
	[TypeGuid("{8BA75516-D455-48d6-A26B-3007A11BAF2B}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_connect_selected_pins.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Connect_Selected_Pins.htm")]
	public class ConnectSelectedPinsCommand : IStandardCommand
	{
		#region IStandardCommand Members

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
			get { return Strings.ConnectSelectedPinsCommand_Name; }
		}

		public string Description
		{
			get { return Strings.ConnectSelectedPinsCommand_Description; }
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager
					.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.ConnectSelectedPinsSmall.ico");
			}
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public bool Enabled
		{
			get
			{
				var editor = Common.FocusedCFCEditor;
				return editor != null && editor.CanConnectSelectedPins;
			}
		}

		/// <summary>
		/// Same visibility rule as the pin commands above: any focused CFC editor for context
		/// menus, otherwise an edited CFC object.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			//see IsVisible() in ICommand
			if (bContextMenu)
				return Common.FocusedCFCEditor != null;
			else
				return Common.IsEditingCFCObject;
		}
		#endregion

		#region ICommand Members

		private static readonly string[] BATCH_COMMAND = { "cfc", "connectselectedpins" };

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public string[] CreateBatchArguments()
		{
			// no parameters
			return new string[0];
		}

		/// <summary>
		/// Takes no arguments and connects the focused editor's selected pins; with no focused
		/// editor nothing happens.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

			var editor = Common.FocusedCFCEditor;
			if (editor != null)
				editor.ConnectSelectedPins();
		}
		#endregion


	}
	#endregion
}
