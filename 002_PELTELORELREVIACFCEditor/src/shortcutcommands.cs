/*
 * Provides the CFC editor's shortcut commands. Radio-style toggles choose the Set, Reset or Ref
 * modifier, and another command cycles through the modifiers. Insert commands add jumps, boxes,
 * inputs, outputs and returns, and the remaining commands are select-all and the execution-order
 * moves. No command holds a reference to an editor; each one looks up Common.FocusedCFCEditor at
 * the moment it is queried or run, so every command follows whichever CFC editor currently has
 * focus. Enabled, Checked and IsVisible only query that editor. ExecuteBatch first checks the
 * argument array, which must be empty, and then forwards to one editor method, doing nothing when
 * no editor has focus. AbstractShortCutCommand supplies shared defaults for the insert, select and
 * switch commands, while the execution-order commands override members of
 * AbstractCFCExecutionOrderCommand.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Security.Principal;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System.Drawing;
using WinForms = System.Windows.Forms;

namespace PELTELOR.ElreVia.CFCEditor
{
  #region Ref

  /// <summary>
  /// Helper command for to toggle a set/reset modifier to 'Set'
  /// </summary>
  [TypeGuid("{818368CB-9BE2-4fd4-B5C2-7B38820B304E}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_set_reset_s.htm")]
  [AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/S_Set.htm")]
  public class SetResetRefSetCommand : PELTELOR.ElreVia.Core.Commands.IToggleCommand
  {
    /// <summary>
    /// Batch path of this command, one token per level; BatchCommand returns this same array
    /// instance on every call.
    /// </summary>
    static readonly string[] BATCH_COMMAND = new string[] { "cfc", "setreset", "set" };
    #region IToggleCommand Members

    /// <summary>
    /// Returns an empty array because ExecuteBatch accepts exactly zero arguments, so replaying the
    /// result passes the length check there.
    /// </summary>
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region IToggleCommand Members

    /// <summary>
    /// True makes the UI show this as a radio item: Set, Reset and Ref are alternative values of
    /// the same modifier, each with its own command.
    /// </summary>
    public bool RadioCheck
    {
      get { return true; }
    }
    public bool Checked
    {

      // Asks the focused editor for the current modifier on every query rather than caching it;
      // with no focused editor the item shows unchecked.
      get
      {
        CFCEditor editor = Common.FocusedCFCEditor;
        if (editor == null)
          return false;
        return editor.IsSetResetRef(SetResetRef.Set);
      }
    }
    public string ToolTipText
    {
      get { return Name; }
    }
    /// <summary>
    /// In a context menu the command shows whenever a CFC editor has focus; in any other place it
    /// shows only while a CFC object is being edited, as reported by Common.IsEditingCFCObject.
    /// </summary>
    public bool IsVisible(bool bContextMenu)
    {
      if (bContextMenu)
        return (Common.FocusedCFCEditor != null);
      else
        return Common.IsEditingCFCObject;
    }
    #endregion

    /// <summary>
    /// Reuses the small icon, so both sizes come from the same embedded resource.
    /// </summary>
    public System.Drawing.Icon LargeIcon
    {
      get { return SmallIcon; }
    }
    public string Description
    {
      get { return Strings.SetResetRefSetCommand_Description; }
    }
    public string Name
    {
      get { return Strings.SetResetRefSetCommand_Name; }
    }
    /// <summary>
    /// False without a focused editor; otherwise the editor alone decides whether Set can be
    /// applied at the moment.
    /// </summary>
    public bool Enabled
    {
      get
      {
        CFCEditor editor = Common.FocusedCFCEditor;
        if (editor == null)
          return false;
        return editor.CanSetResetRef(SetResetRef.Set);
      }
    }
    #endregion

    #region IToggleCommand Members

    /// <summary>
    /// Arguments are checked before the editor is touched. A null array throws
    /// ArgumentNullException, and any non-empty array throws BatchTooManyArgumentsException; for
    /// example, one argument reports 1 given against 0 allowed. Without a focused editor the call
    /// returns without doing anything.
    /// </summary>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor editor = Common.FocusedCFCEditor;
      if (editor != null)
        editor.SetResetRef(SetResetRef.Set);
    }

    #endregion

    #region ICommand Members

    /// <summary>
    /// Needs no work when it is added to or removed from a UI, because the command keeps no state
    /// tied to a UI.
    /// </summary>
    public void AddedToUI()
    {
    }

    #endregion

    public System.Drawing.Icon SmallIcon
    {
      // Fetches the icon through the engine's resource manager, passing this type together with
      // the full resource name; the name must match the embedded file exactly.
      get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.SetResetSetSmall.ico"); }
    }

    #region ICommand Members

    public void RemovedFromUI()
    {
    }

    #endregion

    /// <summary>
    /// Places the command in the shared CFC command category together with the other commands in
    /// this file.
    /// </summary>
    public System.Guid Category
    {
      get { return CFCCommandCategory.TypeGuid; }
    }

    #region IBatchCommand Members

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    #endregion
  }

  /// <summary>
  /// Helper command for to toggle a set/reset modifier to 'Reset'
  /// </summary>
  [TypeGuid("{AE8B8369-9A02-4114-B1DD-DC5D4F5FE820}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_set_reset_r.htm")]
  [AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/R_Reset.htm")]
  public class SetResetRefResetCommand : PELTELOR.ElreVia.Core.Commands.IToggleCommand
  {
    /// <summary>
    /// Batch path for selecting Reset; it differs from the Set command's path only in its last
    /// token.
    /// </summary>
    static readonly string[] BATCH_COMMAND = new string[] { "cfc", "setreset", "reset" };

    #region IToggleCommand Members

    public string[] CreateBatchArguments()
    {
      return new string[0];
    }


    public bool RadioCheck
    {
      get { return true; }
    }
    /// <summary>
    /// Checked only when the focused editor reports Reset as the current modifier, so at most one
    /// of the Set, Reset and Ref items shows checked for a given editor state.
    /// </summary>
    public bool Checked
    {

      get
      {
        CFCEditor editor = Common.FocusedCFCEditor;
        if (editor == null)
          return false;
        return editor.IsSetResetRef(SetResetRef.Reset);
      }
    }
    public string ToolTipText
    {
      get { return Name; }
    }
    public bool IsVisible(bool bContextMenu)
    {
      if (bContextMenu)
        return (Common.FocusedCFCEditor != null);
      else
        return Common.IsEditingCFCObject;
    }
    #endregion

    public System.Drawing.Icon LargeIcon
    {
      get { return SmallIcon; }
    }
    public string Description
    {
      get { return Strings.SetResetRefResetCommand_Description; }
    }
    public string Name
    {
      get { return Strings.SetResetRefResetCommand_Name; }
    }
    /// <summary>
    /// The editor decides whether Reset can be applied; the command itself adds only the null
    /// check.
    /// </summary>
    public bool Enabled
    {
      get
      {
        CFCEditor editor = Common.FocusedCFCEditor;
        if (editor == null)
          return false;
        return editor.CanSetResetRef(SetResetRef.Reset);
      }
    }

    #region IToggleCommand Members

    /// <summary>
    /// Same validation and null handling as the Set command, but it applies SetResetRef.Reset.
    /// </summary>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor editor = Common.FocusedCFCEditor;
      if (editor != null)
        editor.SetResetRef(SetResetRef.Reset);
    }

    #endregion

    #region ICommand Members

    public void AddedToUI()
    {
    }

    #endregion

    public System.Drawing.Icon SmallIcon
    {
      // Uses its own embedded icon resource; the name must match the embedded file exactly.
      get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.SetResetResetSmall.ico"); }
    }

    #region ICommand Members

    public void RemovedFromUI()
    {
    }

    #endregion

    public System.Guid Category
    {
      get { return CFCCommandCategory.TypeGuid; }
    }

    #region IBatchCommand Members

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    #endregion
  }

  /// <summary>
  /// Helper command for to toggle a set/reset modifier to 'Ref'
  /// </summary>
  [TypeGuid("{4C60A44C-2AA9-477D-B20E-AF08A6FD1EB5}")]
  public class SetResetRefRefCommand : PELTELOR.ElreVia.Core.Commands.IToggleCommand
  {
    /// <summary>
    /// Batch path for selecting Ref, the third radio choice next to Set and Reset.
    /// </summary>
    static readonly string[] BATCH_COMMAND = new string[] { "cfc", "setreset", "ref" };

    #region IToggleCommand Members


    public bool RadioCheck
    {
      get { return true; }
    }
    /// <summary>
    /// Checked when the focused editor's modifier is Ref, and false when no editor has focus.
    /// </summary>
    public bool Checked
    {
      get
      {
        CFCEditor editor = Common.FocusedCFCEditor;
        if (editor == null)
          return false;
        return editor.IsSetResetRef(SetResetRef.Ref);
      }
    }

    #region IToggleCommand Members


    /// <summary>
    /// Empty, matching the zero-argument rule that ExecuteBatch enforces.
    /// </summary>
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #endregion
    #endregion

    public void AddedToUI()
    {
    }
    public void RemovedFromUI()
    {
    }

    public System.Guid Category
    {
      get { return CFCCommandCategory.TypeGuid; }
    }

    public string Name
    {
      get { return Strings.SetResetRefRefCommand_Name; }
    }
    public string Description
    {
      get { return Strings.SetResetRefRefCommand_Description; }
    }
    public string ToolTipText
    {
      get { return Name; }
    }
    public System.Drawing.Icon SmallIcon
    {
      // This command's icon comes from a separately named resource rather than following the
      // set/reset icon names.
      get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.RefAssignSmall.ico"); }
    }
    public System.Drawing.Icon LargeIcon
    {
      get { return SmallIcon; }
    }
    /// <summary>
    /// Enabled only if a focused editor exists and allows the Ref modifier at the moment.
    /// </summary>
    public bool Enabled
    {
      get
      {
        CFCEditor editor = Common.FocusedCFCEditor;
        if (editor == null)
          return false;
        return editor.CanSetResetRef(SetResetRef.Ref);
      }
    }
    public bool IsVisible(bool bContextMenu)
    {
      if (bContextMenu)
        return (Common.FocusedCFCEditor != null);
      else
        return Common.IsEditingCFCObject;
    }

    #region IBatchCommand Members

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>
    /// A null array throws, any argument count other than zero throws, and a missing focused editor
    /// makes the call a no-op; otherwise the modifier is set to Ref.
    /// </summary>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor editor = Common.FocusedCFCEditor;
      if (editor != null)
        editor.SetResetRef(SetResetRef.Ref);
    }

    #endregion
  }

  /// <summary>
  /// The abstract super type for all insert commands.
  /// </summary>
  public abstract class AbstractShortCutCommand
  {
    #region ICommand Members
    /// <summary>
    /// No-op hooks by default; subclasses override them only when joining or leaving a UI needs
    /// work.
    /// </summary>
    public virtual void AddedToUI()
    {
    }

    public virtual void RemovedFromUI()
    {
    }

    /// <summary>
    /// Defines the command category.
    /// </summary>
    public virtual Guid Category
    {
      // Every subclass falls into the CFC command category unless it overrides this.
      get { return CFCCommandCategory.TypeGuid; }
    }

    /// <summary>
    /// The icon that should be used for this command in Menus.
    /// </summary>
    public virtual Icon SmallIcon
    {
      // No icon by default. LargeIcon falls back to this value, so a subclass that overrides only
      // SmallIcon gets both sizes.
      get { return null; }
    }

    /// <summary>
    /// The icon that should be used for 'big' UI instances of this command, e.g. Toolbars.
    /// </summary>
    public virtual System.Drawing.Icon LargeIcon
    {
      get { return SmallIcon; }
    }

    /// <summary>
    /// Each concrete command must supply its display name; ToolTipText and, in the insert commands,
    /// the menu wording depend on it.
    /// </summary>
    public abstract string Name { get; }

    /// <summary>
    /// The tool tip text.
    /// </summary>
    public virtual string ToolTipText
    {
      get { return Name; }
    }

    /// <summary>
    /// Indicates whether the command is currently enabled.
    /// A UI might show a disabled command in gray or otherwise indicate that the command cannot be used.
    /// </summary>
    public virtual bool Enabled
    {
      // Enabled whenever any CFC editor has focus. Subclasses with narrower conditions, such as
      // SetResetRefSwitchToNextCommand, override this.
      get
      {
        return (Common.FocusedCFCEditor != null);
      }
    }
    /// <summary>
    /// Same visibility rule as the set/reset toggles: in a context menu a focused editor is
    /// required, and anywhere else an edited CFC object is required.
    /// </summary>
    public virtual bool IsVisible(bool bContextMenu)
    {
      if (bContextMenu)
        return (Common.FocusedCFCEditor != null);
      else
        return Common.IsEditingCFCObject;
    }

    #endregion

  }

  /// <summary>
  /// Inserts a jump.
  /// </summary>
  [TypeGuid("{87E69D23-3E1C-4753-9B54-FFCA17AC1F97}")]
  public class InsertJumpCommand : AbstractShortCutCommand, IStandardCommand
  {
    /// <summary>
    /// Batch path for inserting a jump; the insert commands share the "cfc", "insert" prefix and
    /// differ only in the last token.
    /// </summary>
    static readonly string[] BATCH_COMMAND = new string[] { "cfc", "insert", "jump" };

    public override string Name
    {
      // Places the toolbox item's name into the shared insert format string, so the insert
      // commands built this way are worded alike.
      get { return string.Format(Strings.CFCInsertToolBoxItemCommand_0, Strings.CFCJumpToolBoxItem_Name); }
    }

    /// <summary>
    /// Empty because the insert runs without parameters; see the zero-argument check in
    /// ExecuteBatch.
    /// </summary>
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region ICommand Members

    public string Description
    {
      get { return Strings.CFCJumpToolBoxItem_Description; }
    }

    #endregion

    #region IBatchCommand Members

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>
    /// Rejects a null array or any argument before acting, and does nothing without a focused
    /// editor.
    /// </summary>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor editor = Common.FocusedCFCEditor;
      if (editor != null)
      {
        // The selection is cleared before, not after, the insert, so the insert starts from an
        // empty selection and whatever selection InsertItemByCommand leaves behind is kept.
        editor.DeSelectAllCommand();
        editor.InsertItemByCommand(ItemType.Jump);
      }
    }

    #endregion IBatchCommand Members
  }
  /// <summary>
  /// Inserts an empty box through the same deselect-then-insert path as the jump command, using
  /// ItemType.Box.
  /// </summary>
  [TypeGuid("{5BA54744-A0A0-4C7A-91FB-BFC657225352}")]
  public class InsertEmptyBoxCommand : AbstractShortCutCommand, IStandardCommand
  {
    static readonly string[] BATCH_COMMAND = new string[] { "cfc", "insert", "emptybox" };

    public override string Name
    {
      get { return string.Format(Strings.CFCInsertToolBoxItemCommand_0, Strings.CFCBoxToolBoxItem_Name); }
    }

    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region ICommand Members

    public string Description
    {
      get { return Strings.CFCBoxToolBoxItem_Description; }
    }

    #endregion

    #region IBatchCommand Members

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor editor = Common.FocusedCFCEditor;
      if (editor != null)
      {
        editor.DeSelectAllCommand();
        editor.InsertItemByCommand(ItemType.Box);
      }
    }

    #endregion IBatchCommand Members
  }

  /// <summary>
  /// Inserts a box with EN/ENO through the same deselect-then-insert path, using ItemType.BoxEnEno;
  /// its batch token is mixed case, unlike the other insert tokens.
  /// </summary>
  [TypeGuid("{52EF591B-8274-4529-B92F-A8D5185A42AB}")]
  public class InsertBoxWithEnEnoCommand : AbstractShortCutCommand, IStandardCommand
  {
    static readonly string[] BATCH_COMMAND = new string[] { "cfc", "insert", "BoxWithEnEno" };

    public override string Name
    {
      get { return string.Format(Strings.CFCInsertToolBoxItemCommand_0, Strings.CFCBoxEnEnoToolBoxItem_Name); }
    }

    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region ICommand Members

    public string Description
    {
      get { return Strings.CFCBoxEnEnoToolBoxItem_Name; }
    }

    #endregion

    #region IBatchCommand Members

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor editor = Common.FocusedCFCEditor;
      if (editor != null)
      {
        editor.DeSelectAllCommand();
        editor.InsertItemByCommand(ItemType.BoxEnEno);
      }
    }

    #endregion IBatchCommand Members
  }

  /// <summary>
  /// Opens the input assistant instead of inserting an item directly; the false argument tells it
  /// apart from the EN/ENO variant, which passes true.
  /// </summary>
  [TypeGuid("{8A5014F3-8888-4842-8344-02726D3DDDF2}")]
  public class InsertBoxFromInputAssistantCommand : AbstractShortCutCommand, IStandardCommand
  {
    static readonly string[] BATCH_COMMAND = new string[] { "cfc", "insert", "boxfrominputassitant" };

    /// <summary>
    /// Uses its own name string rather than the shared insert format used by the toolbox insert
    /// commands.
    /// </summary>
    public override string Name
    {
      get { return Strings.InsertBoxFromInputAssistantCommand_Name; }
    }

    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region ICommand Members

    public string Description
    {
      get { return Strings.InsertBoxFromInputAssistantCommand_Description; }
    }

    #endregion

    #region IBatchCommand Members

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor editor = Common.FocusedCFCEditor;
      if (editor != null)
      {
        // Clears the selection first, as the direct insert commands do, and then passes false to
        // LaunchInputAssistantFromCommand.
        editor.DeSelectAllCommand();
        editor.LaunchInputAssistantFromCommand(false);
      }
    }

    #endregion IBatchCommand Members
  }

  /// <summary>
  /// Same as InsertBoxFromInputAssistantCommand except that it passes true to
  /// LaunchInputAssistantFromCommand.
  /// </summary>
  [TypeGuid("{0665CEDA-B7DF-46BB-BDB1-E9ECA57CB91C}")]
  public class InsertBoxEnEnoFromInputAssistantCommand : AbstractShortCutCommand, IStandardCommand
  {
    static readonly string[] BATCH_COMMAND = new string[] { "cfc", "insert", "boxenenofrominputassitant" };

    public override string Name
    {
      get { return Strings.InsertBoxEnEnoFromInputAssistantCommand_Name; }
    }

    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region ICommand Members

    public string Description
    {
      get { return Strings.InsertBoxEnEnoFromInputAssistantCommand_Description; }
    }

    #endregion

    #region IBatchCommand Members

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor editor = Common.FocusedCFCEditor;
      if (editor != null)
      {
        editor.DeSelectAllCommand();
        editor.LaunchInputAssistantFromCommand(true);
      }
    }

    #endregion IBatchCommand Members
  }

  /// <summary>
  /// Inserts an input element through the shared deselect-then-insert path, using ItemType.Input.
  /// </summary>
  [TypeGuid("{4B0036CE-653C-41EF-ADEC-E74AA72B5F36}")]
  public class InsertInputCommand : AbstractShortCutCommand, IStandardCommand
  {
    static readonly string[] BATCH_COMMAND = new string[] { "cfc", "insert", "input" };

    public override string Name
    {
      get { return string.Format(Strings.CFCInsertToolBoxItemCommand_0, Strings.CFCInputToolBoxItem_Name); }
    }

    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region ICommand Members

    public string Description
    {
      get { return Strings.CFCInputToolBoxItem_Description; }
    }

    #endregion

    #region IBatchCommand Members

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor editor = Common.FocusedCFCEditor;
      if (editor != null)
      {
        editor.DeSelectAllCommand();
        editor.InsertItemByCommand(ItemType.Input);
      }
    }

    #endregion IBatchCommand Members
  }

  /// <summary>
  /// Inserts an output element through the shared deselect-then-insert path, using ItemType.Output.
  /// </summary>
  [TypeGuid("{8E8C2F88-3999-44E8-8F9E-7B59DD637B6E}")]
  public class InsertOutputCommand : AbstractShortCutCommand, IStandardCommand
  {
    static readonly string[] BATCH_COMMAND = new string[] { "cfc", "insert", "output" };

    public override string Name
    {
      get { return string.Format(Strings.CFCInsertToolBoxItemCommand_0, Strings.CFCOutputToolBoxItem_Name); }
    }

    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region ICommand Members

    public string Description
    {
      get { return Strings.CFCOutputToolBoxItem_Name; }
    }

    #endregion

    #region IBatchCommand Members

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor editor = Common.FocusedCFCEditor;
      if (editor != null)
      {
        editor.DeSelectAllCommand();
        editor.InsertItemByCommand(ItemType.Output);
      }
    }

    #endregion IBatchCommand Members
  }

  /// <summary>
  /// Inserts a return element through the shared deselect-then-insert path, using ItemType.Return.
  /// </summary>
  [TypeGuid("{AEFFD87A-9B55-41CB-9778-B46D205CDC31}")]
  public class InsertReturnCommand : AbstractShortCutCommand, IStandardCommand
  {
    static readonly string[] BATCH_COMMAND = new string[] { "cfc", "insert", "return" };

    /// <summary>
    /// Returns the toolbox item's name as it is, without the shared insert format string.
    /// </summary>
    public override string Name
    {
      get { return Strings.CFCReturnToolBoxItem_Name; }
    }

    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region ICommand Members

    public string Description
    {
      get { return Strings.CFCReturnToolBoxItem_Description; }
    }

    #endregion

    #region IBatchCommand Members

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor editor = Common.FocusedCFCEditor;
      if (editor != null)
      {
        editor.DeSelectAllCommand();
        editor.InsertItemByCommand(ItemType.Return);
      }
    }

    #endregion IBatchCommand Members
  }


  /// <summary>
  /// Helper command to switch a set/reset modifier to the next one
  /// </summary>
  [TypeGuid("{ECDD86F5-AF74-46FA-990E-2BFFDC0E8F3B}")]
  public class SetResetRefSwitchToNextCommand : AbstractShortCutCommand, IStandardCommand
  {
    /// <summary>
    /// Batch path for cycling the modifier; it sits under "setreset" beside the three direct
    /// choices.
    /// </summary>
    static readonly string[] BATCH_COMMAND = new string[] { "cfc", "setreset", "switchtonext" };

    #region IToggleCommand Members

    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    public override string Name
    {
      get { return Strings.SetResetRefSwitchToNextCommand_Name; }
    }
    public string Description
    {
      get { return Strings.SetResetRefSwitchToNextCommand_Description; }
    }

    /// <summary>
    /// Enabled if the editor can apply at least one of the four modifier values, None included, so
    /// the cycle may be offered even when only some of its steps are allowed.
    /// </summary>
    public override bool Enabled
    {
      get
      {
        CFCEditor editor = Common.FocusedCFCEditor;
        if (editor == null)
          return false;
        return editor.CanSetResetRef(SetResetRef.None) || editor.CanSetResetRef(SetResetRef.Set) || editor.CanSetResetRef(SetResetRef.Reset) || editor.CanSetResetRef(SetResetRef.Ref);
      }
    }
    #endregion

    #region IToggleCommand Members

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>
    /// Unlike the other commands, this one passes a possibly null editor straight on, relying on
    /// SwitchToNext to ignore null.
    /// </summary>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor editor = Common.FocusedCFCEditor;

      SwitchToNext(editor);
    }

    /// <summary>
    /// Advances the modifier one step in the fixed cycle Ref, None, Set, Reset, Ref. The checks run
    /// in that order and only the first match acts, so each call moves at most one step. If none of
    /// the four values is reported, nothing changes.
    /// </summary>
    public void SwitchToNext(CFCEditor editor)
    {
      if (editor != null)
      {
        // For example, starting at Set, the third test matches and the modifier becomes Reset; a
        // second call gives Ref, a third gives None, and a fourth gives Set again.
        if (editor.IsSetResetRef(SetResetRef.Ref))
          editor.SetResetRef(SetResetRef.None);
        else
          if (editor.IsSetResetRef(SetResetRef.None))
            editor.SetResetRef(SetResetRef.Set);
          else
            if (editor.IsSetResetRef(SetResetRef.Set))
              editor.SetResetRef(SetResetRef.Reset);
            else
              if (editor.IsSetResetRef(SetResetRef.Reset))
                editor.SetResetRef(SetResetRef.Ref);
      }
    }

    #endregion
  }

  /// <summary>
  /// Selects every element in the focused editor; it inherits the base enabled and visible rules
  /// unchanged.
  /// </summary>
  [TypeGuid("{F851AAE4-D6B6-4337-A73F-19E44B67C39B}")]
  public class SelectAllCommand : AbstractShortCutCommand, IStandardCommand
  {
    /// <summary>
    /// A two-token batch path, shorter than the three-token paths of the insert and set/reset
    /// commands.
    /// </summary>
    static readonly string[] BATCH_COMMAND = new string[] { "cfc", "selectAll" };

    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    public override string Name
    {
      get { return Strings.SelectAllCommand_Name; }
    }
    public string Description
    {
      get { return Strings.SelectAllCommand_Desc; }
    }

    #region IToggleCommand Members

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      // Does nothing when no CFC editor has focus, like every other command here.
      CFCEditor editor = Common.FocusedCFCEditor;
      if (editor != null)
        editor.SelectAllCommand();
    }
    #endregion
  }

  #endregion
  #region CFCExecutionOrder

  /// <summary>
  /// Lets an element be moved down its execution order.
  /// </summary>
  [TypeGuid("{9CEABF91-60BE-4711-A0BE-CE7E75A0FD4B}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_move_down.htm")]
  [AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Move_Down.htm")]
  public class MoveDownCommand : AbstractCFCExecutionOrderCommand, IStandardCommand
  {
    /// <summary>
    /// Batch path for moving the selected element one step later in the execution order.
    /// </summary>
    static readonly string[] BATCH_COMMAND = new string[] { "cfc", "movedown" };

    #region AbstractCFCExecutionOrderCommand Members

    /// <summary>
    /// Empty, in step with the zero-argument check in ExecuteBatch.
    /// </summary>
    public override string[] CreateBatchArguments()
    {
      return new string[0];
    }
    /// <summary>
    /// The tool tip text.
    /// </summary>
    public override string ToolTipText
    {
      get { return Name; }
    }

    /// <summary>
    /// The icon that should be used for 'big' UI instances of this command, e.g. Toolbars.
    /// </summary>
    public override System.Drawing.Icon LargeIcon
    {
      get { return SmallIcon; }
    }

    #endregion

    #region ICommand Members

    public override string Description
    {
      get { return Strings.MoveDownCommand_Description; }
    }

    #endregion

    public override string Name
    {
      get { return Strings.MoveDownCommand_Name; }
    }

    /// <summary>
    /// Relies on the editor's CanMoveDown, so the command is disabled when the editor reports that
    /// no downward move is possible.
    /// </summary>
    public override bool Enabled
    {
      get
      {
        CFCEditor editor = Common.FocusedCFCEditor;
        if (editor == null)
          return false;
        return editor.CanMoveDown;
      }
    }

    #region IBatchCommand Members

    /// <summary>
    /// Moves the selected element down in the execution order.
    /// </summary>
    public override void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      // Arguments are already checked at this point, so only a missing editor can stop the move.
      CFCEditor editor = Common.FocusedCFCEditor;

      if (editor != null)
        editor.MoveDown();
    }
    #endregion

    /// <summary>
    /// Overrides the icon of the execution-order base class; LargeIcon returns this same icon.
    /// </summary>
    public override System.Drawing.Icon SmallIcon
    {
      get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.MoveDownSmall.ico"); }
    }

    public override string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }
  }

  /// <summary>
  /// Lets an element be moved up its execution order.
  /// </summary>
  [TypeGuid("{780B7875-6E64-4843-8EDC-8FCE2808A6C5}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_move_up.htm")]
  [AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Move_Up.htm")]
  public class MoveUpCommand : AbstractCFCExecutionOrderCommand, IStandardCommand
  {
    /// <summary>
    /// Batch path for moving the selected element one step earlier in the execution order.
    /// </summary>
    static readonly string[] BATCH_COMMAND = new string[] { "cfc", "moveup" };

    #region AbstractCFCExecutionOrderCommand Members

    public override string[] CreateBatchArguments()
    {
      return new string[0];
    }
    /// <summary>
    /// The tool tip text.
    /// </summary>
    public override string ToolTipText
    {
      get { return Name; }
    }

    /// <summary>
    /// The icon that should be used for 'big' UI instances of this command, e.g. Toolbars.
    /// </summary>
    public override System.Drawing.Icon LargeIcon
    {
      get { return SmallIcon; }
    }
    #endregion

    #region ICommand Members

    public override string Description
    {
      get { return Strings.MoveUpCommand_Description; }
    }

    #endregion

    public override string Name
    {
      get { return Strings.MoveUpCommand_Name; }
    }

    /// <summary>
    /// Mirrors MoveDownCommand, but asks the editor's CanMoveUp.
    /// </summary>
    public override bool Enabled
    {
      get
      {
        CFCEditor editor = 
          Common.FocusedCFCEditor;
        if (editor == null)
          return false;
        return editor.CanMoveUp;
      }
    }

    #region IBatchCommand Members

    /// <summary>
    /// Moves the selected element up in the execution order.
    /// </summary>
    public override void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      // Like MoveDown: after validation, the only remaining guard is the focused-editor check.
      CFCEditor editor = Common.FocusedCFCEditor;

      if (editor != null)
        editor.MoveUp();
    }
    #endregion

    public override System.Drawing.Icon SmallIcon
    {
      get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.MoveUpSmall.ico"); }
    }

    public override string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }
  }

  /// <summary>
  /// Lets an element be moved to the most up execution order.
  /// </summary>
  [TypeGuid("{E10D8193-FCE7-4685-A814-98845ABD5655}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_send_to_front.htm")]
  [AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Send_To_Front.htm")]
  public class SendToFrontCommand : AbstractCFCExecutionOrderCommand, IStandardCommand
  {
    /// <summary>
    /// Batch path for sending the selected element to the front of the execution order.
    /// </summary>
    static readonly string[] BATCH_COMMAND = new string[] { "cfc", "sendtofront" };

    #region AbstractCFCExecutionOrderCommand Members

    public override string[] CreateBatchArguments()
    {
      return new string[0];
    }
    /// <summary>
    /// The tool tip text.
    /// </summary>
    public override string ToolTipText
    {
      get { return Name; }
    }

    /// <summary>
    /// The icon that should be used for 'big' UI instances of this command, e.g. Toolbars.
    /// </summary>
    public override System.Drawing.Icon LargeIcon
    {
      get { return SmallIcon; }
    }
    #endregion

    #region ICommand Members

    public override string Description
    {
      get { return Strings.SendToFrontCommand_Description; }
    }

    #endregion

    public override string Name
    {
      get { return Strings.SendToFrontCommand_Name; }
    }

    /// <summary>
    /// Enabled only when a focused editor reports CanSendToFront.
    /// </summary>
    public override bool Enabled
    {
      get
      {
        CFCEditor editor = Common.FocusedCFCEditor;
        if (editor == null)
          return false;
        return editor.CanSendToFront;
      }
    }

    #region IBatchCommand Members

    /// <summary>
    /// Moves the selected element to the front of the execution order.
    /// </summary>
    public override void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      // After the zero-argument check, forwards to the editor's SendToFront when an editor has
      // focus; otherwise nothing happens.
      CFCEditor editor = Common.FocusedCFCEditor;

      if (editor != null)
        editor.SendToFront();
    }
    #endregion

    public override System.Drawing.Icon SmallIcon
    {
      get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.SendToFrontSmall.ico"); }
    }

    public override string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }
  }
  #endregion
}
