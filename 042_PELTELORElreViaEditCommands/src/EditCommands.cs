using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.EditCommands
{
	/// <summary>Command for the "Undo" item on the "Edit" menu</summary>
	[TypeGuid("9ECCAF22-3293-4165-943E-88C2C40B4A58")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_standard_edit_commands.htm")]
	[AssociatedOnlineHelpTopic("core.editCommands.undoredo.chm::/Undo.htm")]
	public class EditUndoCommand : IStandardCommand
	{
		public new void AddedToUI() {}
		
		public new void RemovedFromUI() {}
		
		/// <summary>
		/// Read from the TypeGuid attribute on each access; the attribute must stay on the class or
		/// indexing [0] throws.
		/// </summary>
		public static Guid Guid => ((TypeGuidAttribute)typeof(EditUndoCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
		
		public string[] BatchCommand => BATCH_COMMAND;
		
		public Guid Category => EditUndoRedoCommandCategory.Guid;
		
		public string Description => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditUndoDescription");
		
		public bool Enabled {
			get {
				// A focused text box or editor decides the state on its own; the active view is
				// asked only when none is found.
				var ctlTextEdit = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
				switch (ctlTextEdit)
				{
						case null:
							break;
						case TextBoxBase textBox:
							return textBox.CanUndo;
						default:
							// For the SynEdControl control we cannot reference the control class directly (VS hangs and cannot load the Commands Library)
							var strFullName = ctlTextEdit.GetType().FullName;
							// The reflected property must exist and return bool, or the getter
							// throws when the menu state is queried.
							if (strFullName == "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
							{
								var pi = ctlTextEdit.GetType().GetProperty("CanUndo");
								var mi = pi.GetGetMethod(); 
								return (bool) mi.Invoke(ctlTextEdit, null);
							}
							break;
				}
				
				// Reached when no editor has focus, or the focused one is some other control type.
				return StandardCommandHelper.IsEnabled(Guid);
			}
		}
		
		public void ExecuteBatch(string[] arguments)
		{
			// The order of cases must match Enabled so that the control which enabled the command
			// is also the one that runs it.
			var ctlTextEdit = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
			switch (ctlTextEdit)
			{
						case null:
							break;
						case TextBoxBase textBox:
							textBox.Undo();
							return;
						default:
							// For the SynEdControl control we cannot reference the control class directly (VS hangs and cannot load the Commands Library)
							var strFullName = ctlTextEdit.GetType().FullName;
							if (strFullName == "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
							{
								// GetMethod finds a single public "Undo"; overloads of that name
								// would make it throw an ambiguity exception.
								var mi = ctlTextEdit.GetType().GetMethod("Undo");
								mi.Invoke(ctlTextEdit, null);
								return;
							}
							break;
			}
			
			// Argument checks and the frame check run only on this path, so arguments passed while
			// an editor has focus are ignored.
			StandardCommandHelper.ExecuteBatch(Guid, BatchCommand, arguments);
		}
		
		public Icon LargeIcon => SmallIcon;
		
		public string Name => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditUndoName");
		
		public Icon SmallIcon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.EditCommands.Resources.EditUndo.ico");
		
		public string ToolTipText => Name;
		
		/// <summary>
		/// Undo never shows in context menus, only in the main menu.
		/// </summary>
		public bool IsVisible(bool bContextMenu) => !bContextMenu;
		
		public string[] CreateBatchArguments() => new string[0];
		
		private static readonly string[] BATCH_COMMAND = new string[] { "edit" , "undo" };
	}



	/// <summary>Command for the "Redo" item on the "Edit" menu</summary>
	[TypeGuid("871B29A1-9E9F-47f9-A5CE-D56C40976743")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_standard_edit_commands.htm")]
	[AssociatedOnlineHelpTopic("core.editCommands.undoredo.chm::/redo.htm")]
	public class EditRedoCommand : IStandardCommand
	{
		public new void AddedToUI() {}
		
		public new void RemovedFromUI() {}
		
		public static Guid Guid => ((TypeGuidAttribute)typeof(EditRedoCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
		
		public string[] BatchCommand => BATCH_COMMAND;
		
		public Guid Category => EditUndoRedoCommandCategory.Guid;
		
		public string Description => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditRedoDescription");
		
		public bool Enabled {
			get {
				var ctlTextEdit = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
				// Unlike Undo, a focused TextBoxBase has no redo path here, so its state comes
				// from the active view.
				if (ctlTextEdit != null)
				{
					// For the SynEdControl control we cannot reference the control class directly (VS hangs and cannot load the Commands Library)
					var strFullName = ctlTextEdit.GetType().FullName;
					if (strFullName == "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
					{
						var pi = ctlTextEdit.GetType().GetProperty("CanRedo");
						var mi = pi.GetGetMethod(); 
						return (bool) mi.Invoke(ctlTextEdit, null);
					}
				}
				
				return StandardCommandHelper.IsEnabled(Guid);
			}
		}
		
		public void ExecuteBatch(string[] arguments)
		{
			var ctlTextEditFocused = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
			// A focused plain text box also falls through to the view, because TextBoxBase offers
			// no Redo.
			if (ctlTextEditFocused != null)
			{
				// For the SynEdControl control we cannot reference the control class directly (VS hangs and cannot load the Commands Library)
				var strFullName = ctlTextEditFocused.GetType().FullName;
				if (strFullName == "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
				{
					var mi = ctlTextEditFocused.GetType().GetMethod("Redo");
					mi.Invoke(ctlTextEditFocused, null);
					return;
				}
			}
			
			StandardCommandHelper.ExecuteBatch(Guid, BatchCommand, arguments);
		}
		
		public Icon LargeIcon => SmallIcon;
		
		public string Name => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditRedoName");
		
		public Icon SmallIcon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.EditCommands.Resources.EditRedo.ico");
		
		public string ToolTipText => Name;
		
		/// <summary>
		/// Redo never shows in context menus, only in the main menu.
		/// </summary>
		public bool IsVisible(bool bContextMenu) => !bContextMenu;
		
		public string[] CreateBatchArguments() => new string[0];

		private static readonly string[] BATCH_COMMAND = new string[] { "edit" , "redo" };
	}



	/// <summary>Command for the "Cut" item on the "Edit" menu</summary>
	[TypeGuid("586FB001-60CA-4dd1-A2F9-F9319EE13C95")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_standard_edit_commands.htm")]
	[AssociatedOnlineHelpTopic("core.editCommands.clipboard.chm::/Cut.htm")]
	public class EditCutCommand : IStandardCommand
	{
		public new void AddedToUI() {}
		
		public new void RemovedFromUI() {}
		
		public static Guid Guid => ((TypeGuidAttribute)typeof(EditCutCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
		
		public string[] BatchCommand => BATCH_COMMAND;
		
		public Guid Category => EditClipboardCommandCategory.Guid;
		
		public string Description => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditCutDescription");
		
		public bool Enabled
		{
			get
			{
				var ctlTextEdit = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
				switch (ctlTextEdit)
				{
						case null:
							break;
						case TextBoxBase textBox:
							// Cut needs a non-empty selection; an empty selection leaves it
							// disabled even when the box is editable.
							return textBox.SelectionLength > 0;
						default:
							// For the SynEdControl control we cannot reference the control class directly (VS hangs and cannot load the Commands Library)
							var strFullName = ctlTextEdit.GetType().FullName;
							if (strFullName == "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
							{
								var pi = ctlTextEdit.GetType().GetProperty("CanCut");
								var mi = pi.GetGetMethod(); 
								return (bool) mi.Invoke(ctlTextEdit, null);
							}
							break;
				}

				return StandardCommandHelper.IsEnabled(Guid);
			}
		}
		
		public void ExecuteBatch(string[] arguments)
		{
			var ctlTextEdit = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
			switch (ctlTextEdit)
			{
						case null:
							break;
						case TextBoxBase textBox:
							textBox.Cut();
							return;
						default:
							// For the SynEdControl control we cannot reference the control class directly (VS hangs and cannot load the Commands Library)
							var strFullName = ctlTextEdit.GetType().FullName;
							if (strFullName == "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
							{
								var mi = ctlTextEdit.GetType().GetMethod("Cut");
								mi.Invoke(ctlTextEdit, null);
								return;
							}
							break;
			}
			
			StandardCommandHelper.ExecuteBatch(Guid, BatchCommand, arguments);
		}
		
		public Icon LargeIcon => SmallIcon;
		
		public string Name => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditCutName");
		
		public Icon SmallIcon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.EditCommands.Resources.EditCut.ico");
		
		public string ToolTipText => Name;
		
		/// <summary>
		/// In a context menu Cut shows if any clipboard-category command is enabled, so it can
		/// appear disabled beside enabled siblings.
		/// </summary>
		public bool IsVisible(bool bContextMenu) => !bContextMenu || StandardCommandHelper.AnyEnabled();
		
		public string[] CreateBatchArguments() => new string[0];

		private static readonly string[] BATCH_COMMAND = new string[] { "edit", "cut" };
	}



	/// <summary>Command for the "Copy" item on the "Edit" menu</summary>
	[TypeGuid("E76B8E0B-9247-41e7-93D5-80FE36AF9449")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_standard_edit_commands.htm")]
	[AssociatedOnlineHelpTopic("core.editCommands.clipboard.chm::/copy.htm")]
	public class EditCopyCommand : IStandardCommand
	{
		public new void AddedToUI() {}
		
		public new void RemovedFromUI() {}
		
		public static Guid Guid => ((TypeGuidAttribute)typeof(EditCopyCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
		
		public string[] CreateBatchArguments() => new string[0];
		
		public string ToolTipText => Name;
		
		public Icon LargeIcon => SmallIcon;
		
		public string Description => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditCopyDescription");
		
		public bool IsVisible(bool bContextMenu) => !bContextMenu || StandardCommandHelper.AnyEnabled();

		public string Name => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditCopyName");

		public bool Enabled {
			get {
				var ctlTextEdit = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
				switch (ctlTextEdit)
				{
					case null:
						break;
					case TextBoxBase textBox:
						return textBox.SelectionLength > 0;
					default:
						// For the SynEdControl control we cannot reference the control class directly (VS hangs and cannot load the Commands Library)
						var strFullName = ctlTextEdit.GetType().FullName;
						if (strFullName == "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
						{
							var pi = ctlTextEdit.GetType().GetProperty("CanCopy");
							var mi = pi.GetGetMethod(); 
							return (bool) mi.Invoke(ctlTextEdit, null);
						}
						break;
				}
				
				return StandardCommandHelper.IsEnabled(Guid);
			}
		}
		
		public void ExecuteBatch(string[] arguments)
		{
			var ctlTextEdit = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
			switch (ctlTextEdit)
			{
						case null:
							break;
						case TextBoxBase textBox:
							textBox.Copy();
							return;
						default:
							// For the SynEdControl control we cannot reference the control class directly (VS hangs and cannot load the Commands Library)
							var strFullName = ctlTextEdit.GetType().FullName;
							if (strFullName == "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
							{
								var mi = ctlTextEdit.GetType().GetMethod("Copy");
								mi.Invoke(ctlTextEdit, null);
								return;
							}
							break;
			}
			
			StandardCommandHelper.ExecuteBatch(Guid, BatchCommand, arguments);
		}

		public Icon SmallIcon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.EditCommands.Resources.EditCopy.ico");

		public Guid Category => EditClipboardCommandCategory.Guid;

		public string[] BatchCommand => BATCH_COMMAND;

		private static readonly string[] BATCH_COMMAND = new string[] { "edit", "copy" };
	}



	/// <summary>Command for the "Paste" item on the "Edit" menu</summary>
	[TypeGuid("73A7678B-2707-44f6-963B-8A4B3C05A331")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_standard_edit_commands.htm")]
	[AssociatedOnlineHelpTopic("core.editCommands.clipboard.chm::/Paste.htm")]
	public class EditPasteCommand : IStandardCommand
	{
		public new void AddedToUI() {}
		
		public new void RemovedFromUI() {}
		
		public static Guid Guid => ((TypeGuidAttribute)typeof(EditPasteCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
		
		public string[] CreateBatchArguments() => new string[0];
		
		public string ToolTipText => Name;
		
		public Icon LargeIcon => SmallIcon;
		
		public string Description => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditPasteDescription");
		
		public bool IsVisible(bool bContextMenu) => !bContextMenu || StandardCommandHelper.AnyEnabled();
		
		public string Name => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditPasteName");
		
		public bool Enabled {
			get {
				var ctlTextEdit = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
				switch (ctlTextEdit)
				{
					case null:
						break;
					case TextBoxBase textBox:
						// Always enabled for a text box, whether or not the clipboard holds text
						// or the box is read-only.
						return true;
					default:
						// For the SynEdControl control we cannot reference the control class directly (VS hangs and cannot load the Commands Library)
						var strFullName = ctlTextEdit.GetType().FullName;
						if (strFullName == "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
						{
							var pi = ctlTextEdit.GetType().GetProperty("CanPaste");
							var mi = pi.GetGetMethod(); 
							return (bool) mi.Invoke(ctlTextEdit, null);
						}
						break;
				}
				
				return StandardCommandHelper.IsEnabled(Guid);
			}
		}
		
		public void ExecuteBatch(string[] arguments)
		{
			var ctlTextEdit = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
			switch (ctlTextEdit)
			{
						case null:
							break;
						case TextBoxBase textBox:
							textBox.Paste();
							return;
						default:
							// For the SynEdControl control we cannot reference the control class directly (VS hangs and cannot load the Commands Library)
							var strFullName = ctlTextEdit.GetType().FullName;
							if (strFullName == "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
							{
								var mi = ctlTextEdit.GetType().GetMethod("Paste");
								mi.Invoke(ctlTextEdit, null);
								return;
							}
							break;
			}
			
			StandardCommandHelper.ExecuteBatch(Guid, BatchCommand, arguments);
		}

		public Icon SmallIcon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.EditCommands.Resources.EditPaste.ico");

		public Guid Category => EditClipboardCommandCategory.Guid;

		public string[] BatchCommand => BATCH_COMMAND;

		private static readonly string[] BATCH_COMMAND = new string[] { "edit", "paste" };
	}



	/// <summary>Command for the "Delete" item on the "Edit" menu</summary>
	[TypeGuid("C5AAECF0-F55A-4864-871E-4584D1CCC9AF")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_standard_edit_commands.htm")]
	[AssociatedOnlineHelpTopic("core.editCommands.clipboard.chm::/delete_command.htm")]
	public class EditDeleteCommand : IStandardCommand
	{
		public new void AddedToUI() {}
		
		public new void RemovedFromUI() {}
		
		public static Guid Guid => ((TypeGuidAttribute)typeof(EditDeleteCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
		
		public string[] CreateBatchArguments() => new string[0];
		
		public string ToolTipText => Name;
		
		public Icon LargeIcon => SmallIcon;
		
		public string Description => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditDeleteDescription");
		
		public bool IsVisible(bool bContextMenu) => !bContextMenu || StandardCommandHelper.AnyEnabled();
		
		public string Name => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditDeleteName");
		
		public bool Enabled {
			get {
				var ctlTextEdit = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
				switch (ctlTextEdit)
				{
					case null:
						break;
					case TextBoxBase textBox:
						// Delete needs a selection; an empty selection means nothing would be
						// removed.
						return textBox.SelectionLength > 0;
					default:
						// For the SynEdControl control we cannot reference the control class directly (VS hangs and cannot load the Commands Library)
						var strFullName = ctlTextEdit.GetType().FullName;
						if (strFullName == "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
						{
							var pi = ctlTextEdit.GetType().GetProperty("CanDelete");
							var mi = pi.GetGetMethod(); 
							return (bool) mi.Invoke(ctlTextEdit, null);
						}
						break;
				}
	
				return StandardCommandHelper.IsEnabled(Guid);
			}
		}
		
		public void ExecuteBatch(string[] arguments)
		{
			var ctlTextEdit = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
			switch (ctlTextEdit)
			{
						case null:
							break;
						case TextBoxBase textBox:
							// A read-only box is left unchanged, yet the command still returns
							// without passing it on to the view.
							if (!textBox.ReadOnly)
								textBox.SelectedText = string.Empty;
							return;
						default:
							// For the SynEdControl control we cannot reference the control class directly (VS hangs and cannot load the Commands Library)
							var strFullName = ctlTextEdit.GetType().FullName;
							if (strFullName == "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
							{
								var mi = ctlTextEdit.GetType().GetMethod("Delete");
								mi.Invoke(ctlTextEdit, null);
								return;
							}
							break;
			}
			
			StandardCommandHelper.ExecuteBatch(Guid, BatchCommand, arguments);
		}

		public Icon SmallIcon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.EditCommands.Resources.EditDelete.ico");

		public Guid Category => EditClipboardCommandCategory.Guid;

		public string[] BatchCommand => BATCH_COMMAND;

		private static readonly string[] BATCH_COMMAND = new string[] { "edit", "delete" };
	}



	/// <summary>Command for the "Select All" item on the "Edit" menu</summary>
	[TypeGuid("1C36CA5E-E26D-4edc-9AB7-C7D87690C328")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_standard_edit_commands.htm")]
	[AssociatedOnlineHelpTopic("core.editCommands.clipboard.chm::/select_all.htm")]
	public class EditSelectAllCommand : IStandardCommand
	{
		public new void AddedToUI() {}
		
		public new void RemovedFromUI() {}
		
		public static Guid Guid => ((TypeGuidAttribute)typeof(EditSelectAllCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
		
		public string[] CreateBatchArguments() => new string[0];
		
		public string ToolTipText => Name;
		
		public Icon LargeIcon => SmallIcon;
		
		public string Description => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditSelectAllDescription");
		
		/// <summary>
		/// Unlike the clipboard commands, Select All shows in a context menu only when it is
		/// enabled itself.
		/// </summary>
		public bool IsVisible(bool bContextMenu) => !bContextMenu || Enabled;

		public string Name => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditSelectAllName");

		public bool Enabled {
			get {
				var ctlTextEdit = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
				switch (ctlTextEdit)
				{
					case null:
						break;
					case TextBoxBase textBox:
						// Always enabled for a text box, even when the text is empty.
						return true;
					default:
						// For the SynEdControl control we cannot reference the control class directly (VS hangs and cannot load the Commands Library)
						var strFullName = ctlTextEdit.GetType().FullName;
						if (strFullName == "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
						{
							var pi = ctlTextEdit.GetType().GetProperty("CanSelectAll");
							var mi = pi.GetGetMethod(); 
							return (bool) mi.Invoke(ctlTextEdit, null);
						}
						break;
				}

				return StandardCommandHelper.IsEnabled(Guid);
			}
		}
		
		public void ExecuteBatch(string[] arguments)
		{
			var ctlTextEdit = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
			switch (ctlTextEdit)
			{
						case null:
							break;
						case TextBoxBase textBox:
							textBox.SelectAll();
							return;
						default:
							// For the SynEdControl control we cannot reference the control class directly (VS hangs and cannot load the Commands Library)
							var strFullName = ctlTextEdit.GetType().FullName;
							if (strFullName == "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
							{
								var mi = ctlTextEdit.GetType().GetMethod("SelectAll");
								mi.Invoke(ctlTextEdit, null);
								return;
							}
							break;
			}
			
			StandardCommandHelper.ExecuteBatch(Guid, BatchCommand, arguments);
		}

		/// <summary>
		/// No icon resource; LargeIcon returns this null as well.
		/// </summary>
		public Icon SmallIcon => null;

		public Guid Category => EditClipboardCommandCategory.Guid;

		public string[] BatchCommand => BATCH_COMMAND;

		private static readonly string[] BATCH_COMMAND = new string[] { "edit", "selectall" };
	}



	/// <summary>
	/// Shared routing for all edit commands: a focused text editor first, then the active view.
	/// </summary>
	abstract internal class StandardCommandHelper
	{
		/// <summary>
		/// Enabled only when a frame and active view exist, the view's control holds the focus, and
		/// the view itself accepts the command; every short-circuit step guards the next
		/// dereference.
		/// </summary>
		public static bool IsEnabled(Guid commandGuid) => APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.ActiveView != null && APEnvironment.Engine.Frame.ActiveView.Control.ContainsFocus && APEnvironment.Engine.Frame.ActiveView.CanExecuteStandardCommand(commandGuid);
		
		/// <summary>
		/// True as soon as any command in the clipboard category reports enabled; false when the
		/// category is empty or none is enabled.
		/// </summary>
		public static bool AnyEnabled()
		{
			foreach (ICommand command in APEnvironment.Engine.CommandManager.GetCommands(EditClipboardCommandCategory.Guid))
			{
				bool fEnabled;
				var manager = APEnvironment.Engine.CommandManager;
				// With ICommandManager3 the manager is asked for the state by the command's type
				// GUID; otherwise the command's own Enabled getter is read.
				if (manager is ICommandManager3)
				{
					var guCommand = TypeGuidAttribute.FromObject(command).Guid;
					fEnabled = ((ICommandManager3)manager).GetCommandEnabled(guCommand);
				}
				else
				{
					fEnabled = command.Enabled;
				}
				
				if (fEnabled)
					return true;
			}
			return false;
		}
		
		public static void ExecuteBatch(Guid commandGuid, string[] batchCommand, string[] arguments)
		{
			if (batchCommand == null)
				throw new ArgumentNullException(nameof(batchCommand));
			if (arguments == null)
				throw new ArgumentNullException(nameof(arguments));
			// Every edit command takes no batch arguments, so any argument at all is rejected with
			// the count found and zero allowed.
			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(batchCommand, arguments.Length, 0);
			
			// Without a frame there is no view to act on, so a batch run gets an error instead of
			// a silent no-op.
			if (APEnvironment.Engine.Frame == null)  // by Batch interface, just error message should appear
				throw new BatchInteractiveException(batchCommand);
			
			// The command goes to the active view only when its control holds the focus; otherwise
			// nothing happens and no error is raised.
			if (APEnvironment.Engine.Frame.ActiveView != null && APEnvironment.Engine.Frame.ActiveView.Control.ContainsFocus)
			{
				APEnvironment.Engine.Frame.ActiveView.ExecuteStandardCommand(commandGuid);
			}
		}
		
		// Goes through the focused UI elements and returns the first SynEdControl or TextBoxBase
		// object that handles the command itself, so that standard command operations like
		// Delete, Undo, Cut, Copy, Paste etc. are run directly by the text edit control.
		// Returns null if there is no such control or a SynEdControl leaves the command to its view.
		public static object GetFocusedTextEditorIfHandlesCmdDirectly(Guid gdCmd)
		{
			// The first matching control in the order the focused elements are returned wins, so
			// an editor found earlier hides any later one.
			foreach (var ctl in UIHelper.GetFocusedUiElements<System.Windows.Forms.Control>())
			{
				// (We can't use is/as with generics syntax there, and we can't use the TypeGuidAttribute)
				switch (ctl.GetType().FullName)
				{
						// The editor type is matched by its full name, so renaming or moving that
						// class makes this case never match and the command falls through to the
						// view.
						case "PELTELOR.ElreVia.Controls.Controls.SynEdControl":
							// Check whether the editor is a child of a view that has its own handling of the command.
							// In this case, do not treat it as an editor, so the view will get the command.
							var editorView = ctl.Parent as ISuppressStandardControlHandling;
							// Here the suppression check is made on the parent, as it is for text
							// boxes below.
							if (editorView != null && editorView.HandleStandardCommandByView(gdCmd))
								return null;
							
							return ctl;

						default:
							// A TextBoxBase whose parent does not implement
							// ISuppressStandardControlHandling always handles the command
							// directly.
							if (ctl is TextBoxBase)
							{
								// Check whether the edit box is a child of a view that has its own handling of the command.
								// In this case, do not treat it as an editor, so the view will get the command.
								var ctlSuppress = ctl.Parent as ISuppressStandardControlHandling;
								if (ctlSuppress == null || !ctlSuppress.HandleStandardCommandByView(gdCmd))
								{
									return ctl;
								}
							}
							// A focused control that is neither editor kind is skipped and the
							// search goes on with the next focused element.
							break;
				}
			}
			
			// Null tells each command to fall back to the active view for its enabled state and
			// execution.
			return null;
		}
	}
	
	
	
	/// <summary>Command category for the commands which have an effect on the content of a non-menu user interface component in a floating state</summary>
	[TypeGuid("5B8B9130-D935-4c5b-A7B8-C2C0A10FFD52")]
	public class EditUndoRedoCommandCategory : ICommandCategory
	{
		public static Guid Guid => ((TypeGuidAttribute)typeof(EditUndoRedoCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
		
		public string Description => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditUndoRedoCategoryDescription");
		
		public string Text => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditUndoRedoCategoryText");
	}



	/// <summary>Command category for the commands which have an effect on the clipboard content of a non-menu user interface component in a floating state</summary>
	[TypeGuid("0E4FE93E-CEDA-46d8-ABE8-4CFA20D57EC5")]
	public class EditClipboardCommandCategory : ICommandCategory
	{
		public static Guid Guid => ((TypeGuidAttribute)typeof(EditClipboardCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
		
		public string Description => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditClipboardCategoryDescription");
		
		public string Text => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditClipboardCategoryText");
	}



	internal class Strings
	{
	}
}
