/*
 * Provides the CFC editor's menu, toolbar and batch commands. Each command looks up the focused
 * CFC editor through Common and derives Enabled, Checked and IsVisible from that editor's state,
 * returning false or null when no editor has focus. CreateBatchArguments turns the UI action into
 * a string array, and ExecuteBatch checks the array's length against what that method produces
 * before calling one editor method. ForceValueCommand is the only command that gathers input: it
 * reads the pin at the selection, recovers any value already forced on it from a breakpoint, and
 * asks for a new one in a dialog. CFCCommandCategory provides the category guid that several of
 * the commands return.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.MethodEditor;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Lets the user force a value onto a CFC pin, or remove a forced value. The UI step collects
    /// the pin, the current value and the user's choice into four strings, and the batch step
    /// passes them unchanged to the editor.
    /// </summary>
    [TypeGuid("{730A3273-D2F8-48A7-8FAB-B2FF64D83E52}")]
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/_cds_cmd_cfc_force_functionblock_input.htm")]
    public class ForceValueCommand : IStandardCommand
    {
        public System.Guid Category { get { return CFCCommandCategory.TypeGuid; } }

        public string Description { get { return Strings.ForceValueCommand_Description; } }

        /// <summary>
        /// Whether forcing is possible is decided entirely by the focused editor; with no focused
        /// editor the command is disabled.
        /// </summary>
        public bool Enabled { get { return Common.FocusedCFCEditor?.CanForceValue ?? false; } }

        public string Name { get { return Strings.ForceValueCommand_Name; } }

        public string ToolTipText { get { return Description; } }

        public System.Drawing.Icon LargeIcon { get { return SmallIcon; } }

        /// <summary>
        /// No icon is supplied, so LargeIcon is null as well.
        /// </summary>
        public System.Drawing.Icon SmallIcon { get { return null; } }

        public void AddedToUI()
        {
        }

        /// <summary>
        /// Builds the four batch arguments: item id, pin id, the assignment or bare instance path,
        /// and the remove flag. Returns null when the dialog is cancelled or nothing applies.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            // This method reads the focused editor without a null check, so it expects an editor
            // to have focus when it is called.
            CFCEditor editor = Common.FocusedCFCEditor;

            // Only the start position of the selection is used; the end is discarded.
            editor.GetSelection(out var startPosition, out _);

            // The command only works when the start of the current selection is a pin; anything
            // else returns null.
            if (editor.ImplementationObject.Find(startPosition) is ICFCPin pin)
            {
                // Without a precompile context there is no type or instance path for the pin, so
                // the command yields no arguments.
                var precompileContext = Common.GetPrecompileContext(editor.ProjectHandle, editor.ObjectGuid);
                // The item info provides the pin's local instance path, which is both the text
                // searched for in breakpoint code and the left side of the assignment that is
                // built later.
                var info = precompileContext != null ? Common.GetItemInfoForPin(precompileContext, pin, editor.ObjectGuid, editor.ProjectHandle) : null;
                if (info != null)
                {
                    ForceValueDialog myDialog = new ForceValueDialog();
                    // The owner of the pin's list is the block that holds the pin; its id is the
                    // first batch argument and is also matched against breakpoint positions.
                    var cfcItem = pin.OwningList.Owner as ICFCItem;
                    // The application guid selects which application's breakpoints are read and is
                    // passed to the dialog.
                    var appGuid = Common.GetApplicationGuid(editor.ProjectHandle, editor.ObjectGuid);
                    // The breakpoint manager may be absent, in which case no prior forced value is
                    // looked up.
                    var bps = APEnvironment.BPMgrOrNull?.GetBreakpoints(appGuid, editor.ProjectHandle, editor.ObjectGuid);
                    // The loop stops at the first matching position even when that breakpoint is
                    // not an IBP4; in that case cfcBp stays null and no value is read back.
                    IBP4 cfcBp = null;
                    if (bps != null)
                    {
                        // Only the first breakpoint whose position names this block's item id is
                        // used; the item id is the object part of the split position.
                        foreach (IBP bp in bps)
                        {
                            // Only the object part of the position is compared, so any breakpoint
                            // on the same block matches, whichever pin it was set on.
                            PositionHelper.SplitPosition(bp.Position, out var objectId, out _);
                            if (objectId == cfcItem.Id)
                            {
                                cfcBp = bp as IBP4;
                                break;
                            }
                        }
                    }
                    // A null value here means the dialog opens with no preset value.
                    string forcedValue = null;
                    // Parse failures are swallowed so the dialog still opens, with no preset
                    // value.
                    try
                    {
                        // Reads back a value already forced on this pin by finding this instance
                        // path in the breakpoint code and taking the text between the following
                        // ":=" and the next ";". For "a.IN1 := 5; b.X := 2;" it yields "5".
                        if (cfcBp != null && cfcBp.CodeToExecute.Contains(info.LocalInstancePath))
                        {
                            // Text from the first occurrence of the path onward; earlier
                            // assignments in the breakpoint code are skipped.
                            var type = cfcBp.CodeToExecute.Substring(cfcBp.CodeToExecute.IndexOf(info.LocalInstancePath));
                            // With empty entries removed, "a.IN1 := 5; b.X := 2;" splits into
                            // "a.IN1 ", " 5; b.X " and " 2;", so the second part holds the value.
                            var parts = type.Split(new string[] { ":=" }, StringSplitOptions.RemoveEmptyEntries);
                            if (parts.Length >= 2)
                            {
                                var postassignment = parts[1];
                                // The else branch is reached only when the part after ":="
                                // consists of semicolons alone, because removing empty entries
                                // otherwise leaves at least one piece.
                                var valueParts = postassignment.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                                if (valueParts.Length >= 1)
                                    forcedValue = valueParts[0].Trim();
                                else
                                    forcedValue = postassignment.Trim().Replace(";", "");
                            }
                        }
                    }
                    catch { }
                  
                    // The dialog receives the path and type so it can show and check the value for
                    // this variable, along with the prior value, if any.
                    myDialog.Initialize(info.LocalInstancePath, info.Type, forcedValue, appGuid);
                    // The dialog is modal and owned by the main frame; any result other than OK
                    // produces no arguments.
                    if (myDialog.ShowDialog(APEnvironment.FrameForm) == System.Windows.Forms.DialogResult.OK)
                    {
                        if (myDialog.ForcedValue != null)
                        {
                            // The assignment is built as "path := value;", the same shape the
                            // read-back above parses.
                            string value = info.LocalInstancePath + " := " + myDialog.ForcedValue + ";";
                            // For block id 3, pin id 7, path "a.IN1" and a value of 5, the result
                            // is { "3", "7", "a.IN1 := 5;", "False" }. The last element is the
                            // bool's text, "True" or "False".
                            return new string[] { cfcItem.Id.ToString(), pin.Id.ToString(), value, myDialog.RemovePreparation.ToString() };
                        }
                        else if (myDialog.RemovePreparation == true)
                        {
                            // With no value entered but removal requested, the third argument is
                            // the bare path with no ":=", and the flag is "True".
                            return new string[] { cfcItem.Id.ToString(), pin.Id.ToString(), info.LocalInstancePath, myDialog.RemovePreparation.ToString() };
                        }
                    }
                }
            }
            // Reached on cancel, when the selection is not a pin, when no item info is found, or
            // when OK was pressed with neither a value nor a removal.
            return null;
        }

        public void ExecuteBatch(string[] arguments)
        {
            // A null array is rejected before the count check.
            if (arguments == null) { throw new ArgumentNullException("arguments"); }
            // Exactly four arguments are required, matching what CreateBatchArguments produces.
            if (arguments.Length < 4) { throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 4); }
            if (arguments.Length > 4) { throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 4); }

            // The four strings go to the editor unparsed; if no editor has focus, the call does
            // nothing.
            Common.FocusedCFCEditor?.ForceValue(arguments);
        }

        /// <summary>
        /// The context menu checks Enabled, but the main menu only checks whether a CFC object is
        /// being edited, so there the command can be visible yet disabled.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            if (bContextMenu)
            {
                // In the context menu the command shows only when it can act; in the main menu it
                // shows whenever a CFC object is being edited.
                return Enabled && Common.FocusedCFCEditor != null;
            }

            return Common.IsEditingCFCObject;
        }

        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// The two-word batch name. The argument-count exceptions also report it.
        /// </summary>
        readonly private static string[] BATCH_COMMAND = { "cfc", "forcevalue" };
        public string[] BatchCommand { get { return BATCH_COMMAND; } }
    }

    /// <summary>
    /// Toggles the focused editor's use of an attributed member as the input of the selected
    /// element. State, enablement and the action all come from editor members.
    /// </summary>
    [TypeGuid("{DD8275F0-BE78-4432-81D9-54CD01E71B3A}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_use_defined_input_value.htm")]
    public class UseAttributedMemberAsInputCommand : IToggleCommand
    {
        public System.Guid Category { get { return CFCCommandCategory.TypeGuid; } }

        /// <summary>
        /// With no focused CFC editor the toggle reads as unchecked and disabled.
        /// </summary>
        public bool Checked { get { return Common.FocusedCFCEditor?.IsUseAttributedMemberAsInput ?? false; } }

        public string Description { get { return Strings.UseAttributedMemberAsInputCommand_Description; } }

        /// <summary>
        /// Enabled depends on the editor's CanUseAttributedMemberAsInput, which is separate from
        /// Checked, so a checked toggle can still be disabled.
        /// </summary>
        public bool Enabled { get { return Common.FocusedCFCEditor?.CanUseAttributedMemberAsInput ?? false; } }

        public System.Drawing.Icon LargeIcon { get { return SmallIcon; } }

        public string Name { get { return Strings.UseAttributedMemberAsInputCommand_Name; } }

        public bool RadioCheck { get { return false; } }

        /// <summary>
        /// The icon is loaded by resource name from this type's assembly through the engine's
        /// resource manager; LargeIcon reuses it.
        /// </summary>
        public System.Drawing.Icon SmallIcon { get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.CFCEditor.Resources.ProcessValueSmall.ico"); } }

        public string ToolTipText { get { return Description; } }

        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            // No arguments; the toggle acts on the focused editor's current selection.
            return new string[0]; 
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null) { throw new ArgumentNullException("arguments"); }
            // The command takes no arguments, so any non-empty array is rejected.
            if (arguments.Length > 0) { throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0); }

            // Does nothing when no CFC editor has focus.
            Common.FocusedCFCEditor?.UseAttributedMemberAsInput();
        }

        public bool IsVisible(bool bContextMenu)
        {
            if (bContextMenu)              
            {
                // Unlike ForceValueCommand, the context menu shows this toggle whenever an editor
                // has focus, even if it is disabled.
                return Common.FocusedCFCEditor != null;
            }

            return Common.IsEditingCFCObject;
        }

        public void RemovedFromUI()
        {
        }

        readonly private static string[] BATCH_COMMAND = { "cfc", "useattributedmemberasinput" };
        public string[] BatchCommand { get { return BATCH_COMMAND; } }
    }

    /// <summary>
    /// Switches the execution-order overlay of the focused CFC editor on or off. It is offered only
    /// for objects that do not use the legacy execution order.
    /// </summary>
    [TypeGuid("{A332A8E0-B119-4B72-9B6F-705014F6082B}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_activate_execution_order_overlay.htm")]
    public class ActivateExecutionOrderOverlayCommand : IToggleCommand
    {
        public System.Guid Category { get { return CFCCommandCategory.TypeGuid; } }

        public string Description { get { return Strings.ActivateExecutionOrderOverlayCommand_Description; } }

        /// <summary>
        /// Enabled follows context-menu visibility, so it depends on the focused editor not using
        /// the legacy execution order.
        /// </summary>
        public bool Enabled { get { return IsVisible(true); } }

        public System.Drawing.Icon LargeIcon { get { return SmallIcon; } }

        public string Name { get { return Strings.ActivateExecutionOrderOverlayCommand_Name; } }

        public System.Drawing.Icon SmallIcon { get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.CFCEditor.Resources.ExecutionOrder.ico"); } }

        public string ToolTipText { get { return Description; } }

        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// Flips the overlay and repaints. Unlike the other commands it accepts any argument array
        /// without checking it.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            var editor = Common.FocusedCFCEditor;
            if (editor != null )
            {
                // The flag lives on the editor, so each editor keeps its own overlay state, and
                // Checked reads it back.
                editor.ShowExecutionOrderOverlay = !editor.ShowExecutionOrderOverlay;
                // Repaints at once so the overlay appears or disappears without waiting for
                // another redraw.
                editor.Refresh();
            }
        }

        /// <summary>
        /// The context menu checks the focused CFC editor, while the main menu checks the editor
        /// view in front of the frame. The two can differ when focus is elsewhere.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            if (bContextMenu == true)
            {
                var editor = Common.FocusedCFCEditor;
                if (editor != null)
                {
                    // The overlay applies only when the object does not use the legacy execution
                    // order.
                    return !Common.UseLegacyExecutionOrder(editor.ProjectHandle, editor.ObjectGuid);
                }
            }
            else
            {
                var isEditingCFCObject = Common.IsEditingCFCObject;
                // The view in front is used only after IsEditingCFCObject has confirmed that a CFC
                // object is being edited.
                var view = APEnvironment.Engine.Frame.EditorViewInFront;
                // With no editor view in front, visibility falls back to whether a CFC object is
                // being edited.
                if (view != null && isEditingCFCObject == true)
                {
                    return !Common.UseLegacyExecutionOrder(view.Editor.ProjectHandle, view.Editor.ObjectGuid);
                }
                // Reached with no front view, which gives true while a CFC object is being edited,
                // or when no CFC object is being edited, which gives false.
                return isEditingCFCObject;
            }
            // Reached only from the context-menu branch when no CFC editor has focus.
            return false;
        }

        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// Unlike the other commands, this array is an instance field, so each command object holds
        /// its own copy.
        /// </summary>
        readonly private string[] BATCH_COMMAND = { "cfc", "activate_execution_overlay" };
        public string[] BatchCommand { get { return BATCH_COMMAND; } }
        public bool RadioCheck { get { return false; } }
        /// <summary>
        /// Unchecked when no editor has focus, matching ExecuteBatch, which does nothing in that
        /// case.
        /// </summary>
        public bool Checked { get { var editor = Common.FocusedCFCEditor; return editor != null && editor.ShowExecutionOrderOverlay; } }
    }

    /// <summary>
    /// Marks the selected element as the start of a feedback loop in the focused editor. It uses
    /// the same legacy-execution-order visibility rule as the overlay command, but enablement comes
    /// from the editor's CanSetStartOfFeedback.
    /// </summary>
    [TypeGuid("{2DFC6860-E72F-46C0-9764-8FA22B4F62E7}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_set_start_of_feedback.htm")]
    internal class SetStartOfFeedbackCommand : IStandardCommand
    {
        public System.Guid Category { get { return CFCCommandCategory.TypeGuid; } }

        public string Description { get{return Strings.SetStartOfFeedbackCommand_Description;} }

        public bool Enabled { get { return Common.FocusedCFCEditor?.CanSetStartOfFeedback ?? false; } }

        public string Name { get { return Strings.SetStartOfFeedbackCommand_Name; } }

        public System.Drawing.Icon LargeIcon { get { return SmallIcon; } }

        public System.Drawing.Icon SmallIcon { get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.CFCEditor.Resources.StartOfFeedback.ico"); } }

        public string ToolTipText { get { return Description; } }

        /// <summary>
        /// The batch name used to report argument-count errors for this command.
        /// </summary>
        readonly private string[] BATCH_COMMAND = { "cfc", "set_start_feedback" };
        public string[] BatchCommand { get { return BATCH_COMMAND; } }

        public void AddedToUI()
        {
        }

        /// <summary>
        /// Takes no arguments; the editor works from its current selection.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0] ;
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null) { throw new ArgumentNullException("arguments"); }
            if (arguments.Length > 0) { throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0); }

            // Does nothing when no CFC editor has focus.
            Common.FocusedCFCEditor?.SetSartOfFeedback();
        }

        /// <summary>
        /// Visibility ignores Enabled, so in the context menu the command can be visible but
        /// disabled when the editor refuses.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            if (bContextMenu == true)
            {
                var editor = Common.FocusedCFCEditor;
                if (editor != null)
                {
                    // Feedback start is offered only when the object does not use the legacy
                    // execution order, the same rule as the overlay.
                    return !Common.UseLegacyExecutionOrder(editor.ProjectHandle, editor.ObjectGuid);
                }
            }
            else
            {
                // Same main-menu rule as the overlay command: no front view while editing gives
                // true, and not editing gives false.
                var isEditingCFCObject = Common.IsEditingCFCObject;
                var view = APEnvironment.Engine.Frame.EditorViewInFront;
                if (view != null && isEditingCFCObject == true)
                {
                    return !Common.UseLegacyExecutionOrder(view.Editor.ProjectHandle, view.Editor.ObjectGuid);
                }
                return isEditingCFCObject;
            }
            // Reached only from the context-menu branch when no CFC editor has focus.
            return false;
        }

        public void RemovedFromUI()
        {
        }

    }

    /// <summary>
    /// Expands every watch display in the focused editor. It builds on AbstractShortCutCommand and
    /// overrides its name, tooltip, enablement and visibility.
    /// </summary>
    [TypeGuid("{1A7D20D1-686A-4049-9BC1-F514D1AB7ED5}")]
    public class ExpandAllWatchesCommand : AbstractShortCutCommand, IStandardCommand
    {
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public override string Name { get { return Strings.ExpandAllWatchesCommand_Name; } }

        public string Description { get { return Strings.ExpandAllWatchesCommand_Desc; } }

        readonly private static string[] BATCH_COMMAND = { "cfc", "expandallwatches" };
        public string[] BatchCommand { get { return BATCH_COMMAND; } }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null) { throw new ArgumentNullException("arguments"); }
            if (arguments.Length > 0) { throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0); }

            // The editor is read again here instead of relying on Enabled, so a batch call with no
            // focused editor does nothing.
            CFCEditor editor = Common.FocusedCFCEditor;
            if (editor != null)
            {
                editor.ExpandAllWatches();
            }
        }

        /// <summary>
        /// Watches exist only online, so the command needs a focused editor that is not offline.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                var editor = Common.FocusedCFCEditor;
                return editor != null && !editor.Offline;
            }
        }

        /// <summary>
        /// The tooltip shows the description text.
        /// </summary>
        public override string ToolTipText { get { return Description; } }

        public override bool IsVisible(bool bContextMenu)
        {
            var editor = Common.FocusedCFCEditor;
            if (bContextMenu)
            {
                return editor != null && !editor.Offline;
            }

            // The main menu also requires IsEditingCFCObject, so a focused online editor is not
            // enough on its own.
            return Common.IsEditingCFCObject && editor != null && !editor.Offline;
        }
    }

    /// <summary>
    /// Mirror of ExpandAllWatchesCommand that collapses every watch display, with identical
    /// enablement and visibility rules.
    /// </summary>
    [TypeGuid("{6941CF71-174F-416F-9123-9F3C38BEC1CE}")]
    public class CollapseAllWatchesCommand : AbstractShortCutCommand, IStandardCommand
    {
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public override string Name { get { return Strings.CollapseAllWatchesCommand_Name; } }

        public string Description { get { return Strings.CollapseAllWatchesCommand_Desc; } }

        /// <summary>
        /// The batch name that names this command in argument-count errors.
        /// </summary>
        readonly private static string[] BATCH_COMMAND = { "cfc", "collapseallwatches" };
        public string[] BatchCommand { get { return BATCH_COMMAND; } }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null) { throw new ArgumentNullException("arguments"); }
            if (arguments.Length > 0) { throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0); }

            // Does nothing when no CFC editor has focus.
            CFCEditor editor = Common.FocusedCFCEditor;
            if (editor != null)
            {
                editor.CollapseAllWatches();
            }
        }

        /// <summary>
        /// Same online-only rule as expanding watches.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                var editor = Common.FocusedCFCEditor;
                return editor != null && !editor.Offline;
            }
        }

        /// <summary>
        /// Same rule as expanding: the context menu needs an online editor, and the main menu also
        /// needs a CFC object being edited.
        /// </summary>
        public override bool IsVisible(bool bContextMenu)
        {
            var editor = Common.FocusedCFCEditor;
            if (bContextMenu)
            {
                return editor != null && !editor.Offline;
            }

            return Common.IsEditingCFCObject && editor != null && !editor.Offline;
        }

        /// <summary>
        /// The tooltip shows the description text.
        /// </summary>
        public override string ToolTipText { get { return Description; } }
    }

    /// <summary>
    /// Toggles whether the focused editor hides namespaces in displayed names. It is available only
    /// in the context menu and only while the editor is offline.
    /// </summary>
    [TypeGuid("{C4263EF4-9C5F-4B23-92B0-2694CDF59161}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_hide_namespaces.htm")]
    [AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/hide_namespaces.htm")]
    public class HideNamespacesCommand : IToggleCommand
    {
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// Reported as a radio-style check.
        /// </summary>
        public bool RadioCheck { get { return true; } }

        /// <summary>
        /// Unchecked when no editor has focus.
        /// </summary>
        public bool Checked
        {
            get
            {
                var editor = Common.FocusedCFCEditor;
                return (editor != null && editor.HideNamespaces);
            }
        }

        /// <summary>
        /// Unlike the other commands, the tooltip shows the name, not the description.
        /// </summary>
        public string ToolTipText { get { return Name; } }

        public bool IsVisible(bool bContextMenu)
        {
            // Shown only in the context menu.
            return bContextMenu && Common.FocusedCFCEditor != null;
        }

        /// <summary>
        /// SmallIcon is null, so this is null too.
        /// </summary>
        public Icon LargeIcon { get { return SmallIcon; } }

        public string Description { get { return Strings.Command_HideNamespaces_Descr; } }

        public string Name { get { return Strings.Command_HideNamespaces_Name; } }

        /// <summary>
        /// Unlike the watch commands, this is enabled only while the editor is offline.
        /// </summary>
        public bool Enabled { get { var editor = Common.FocusedCFCEditor; return editor != null && editor.Offline; } }

        /// <summary>
        /// The batch name used in argument-count errors.
        /// </summary>
        readonly private static string[] BATCH_COMMAND = { "cfc", "hide_namespaces" };
        public string[] BatchCommand { get { return BATCH_COMMAND; } }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null) { throw new ArgumentNullException("arguments"); }
            if (arguments.Length > 0) { throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0); }

            var editor = Common.FocusedCFCEditor;
            if (editor != null)
            {
                // ToggleHideNamespaces flips the state that Checked reads back from
                // HideNamespaces.
                editor.ToggleHideNamespaces();
            }
        }

        public void AddedToUI()
        {
        }

        /// <summary>
        /// No icon is supplied for this command.
        /// </summary>
        public Icon SmallIcon { get { return null; } }

        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// Groups the command under the CFC category defined below.
        /// </summary>
        public Guid Category { get { return CFCCommandCategory.TypeGuid; } }
    }

    /// <summary>
    /// Selects everything below the current selection in the focused editor. Only Name is
    /// overridden here, so enablement and visibility come from AbstractShortCutCommand.
    /// </summary>
    [TypeGuid("{F367E02E-6E77-4C32-88FA-D8D91256E516}")]
    public class SelectEverythingBelowCommand : AbstractShortCutCommand
    {
        /// <summary>
        /// Takes no arguments; the editor works from its current selection.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public override string Name { get { return Strings.SelectEverythingBelowCommand_Name; } }

        public string Description { get { return Strings.SelectEverythingBelowCommand_Desc; } }

        readonly private static string[] BATCH_COMMAND = { "cfc", "selecteverythingbelow" };
        public string[] BatchCommand { get { return BATCH_COMMAND; } }

        /// <summary>
        /// Rejects a null or non-empty array, then does nothing when no CFC editor has focus.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null) { throw new ArgumentNullException("arguments"); }
            if (arguments.Length > 0) { throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0); }

            CFCEditor editor = Common.FocusedCFCEditor;
            if (editor != null)
            {
                // The editor method carries the command-style name used as it stands.
                editor.SelectEverythingBelowCommand();
            }
        }
       
    }

    /// <summary>
    /// The CFC command category. Its guid is the value that the Category properties above return.
    /// </summary>
    [TypeGuid("{F5614D69-B692-4b91-BA8B-F64121DDA81C}")]
    public class CFCCommandCategory : ICommandCategory
    {
        /// <summary>
        /// Description and Text are localized strings from the resources.
        /// </summary>
        public string Description { get { return Strings.CFCCommandCategory_Description; } }

        public string Text { get { return Strings.CFCCommandCategory_Name; } }

        /// <summary>
        /// Reads the category id from the class's own TypeGuid attribute, so commands and the
        /// category share a single value; removing the attribute makes index 0 throw.
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                // Reflection runs on every access; the attribute is read from this exact type with
                // inherited attributes excluded.
                return ((TypeGuidAttribute)typeof(CFCCommandCategory).GetCustomAttributes(
                    typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }
    }
}
