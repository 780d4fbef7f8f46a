using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
  #region class SelectConnectedPinsCommand

  /// <summary>Command to select the connected pins</summary>
  [TypeGuid("{9AB88D68-4791-4F8B-92D3-D7252E4895F8}")]
  public class SelectConnectedPinsCommand : IStandardCommand, ICommand
  {
    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    private static readonly string[] BATCH_COMMAND = new string[] { "cfc", "selectconnectedpins" };

    /// <summary>Create default arguments for this command</summary>
    public string[] CreateBatchArguments()
    {
      // The command takes no batch arguments, so the default argument list is empty.
      return new string[0];
    }

    #region IStandardCommand Members

    /// <summary>A new ui-object subscribes this command object; so it is updated</summary>
    public void AddedToUI()
    {
    }

    /// <summary>One ui-object discharges the commands; so the command will no longer be updated</summary>
    public void RemovedFromUI()
    {
    }

    /// <summary>The category to which the command belongs</summary>
    public Guid Category
    {
      get { return CFCCommandCategory.TypeGuid; }
    }

    /// <summary>The human readable name of the command</summary>
    public string Name
    {
      get { return Strings.SelectConnectedPinsCommand_Name; }
    }

    /// <summary>A human readable description of the command</summary>
    public string Description
    {
      get { return Strings.SelectConnectedPinsCommand_Description; }
    }

    /// <summary>The tool tip text of the command</summary>
    /// <remarks>In general, this is equal to the command name</remarks>
    public string ToolTipText
    {
      get { return Name; }
    }

    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon SmallIcon
    {
      get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.SelectedConnectedPinsSmall.ico"); }
    }
    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon LargeIcon
    {
      get { return this.SmallIcon; }
    }

    /// <summary> Support to enable / disable a command</summary>
    /// <remarks>Each UI object to which this command belongs will retrieve the state of the command by
    /// calling this property.</remarks>
    /// <value><c>true</c> if enabled <c>false</c> otherwise</value>
    public bool Enabled
    {
      get
      {
        CFCEditor cfcEditor = Common.FocusedCFCEditor;
        // Disabled when no CFC editor has focus; otherwise the editor decides whether connected
        // pins can be selected.
        return cfcEditor == null ? false : cfcEditor.CanSelectConnectedPins;
      }
    }

    /// <summary>Determines whether the command is visible in a specific UI object
    /// </summary>
    /// <param name="bContextMenu"><c>true</c> if this command should be visible in a context menu</param>
    /// <returns><c>true</c> if the command wants to show up at all for the specified context
    /// </returns>
    public bool IsVisible(bool bContextMenu)
    {
      // In a context menu the command shows whenever a CFC editor has focus; elsewhere it shows
      // only while a CFC object is being edited.
      if (bContextMenu)
        return Common.FocusedCFCEditor != null;
      return Common.IsEditingCFCObject;
    }

    #endregion

    #region IBatchCommand Members

    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>Executes the command in a batch context</summary>
    /// <overloads>Execute the command in a batch context.
    /// <para/>Since 2.3.4.33
    /// </overloads>
    /// <param name="arguments">Command arguments</param>
    public void ExecuteBatch(string[] arguments)
    {
      // Batch arguments must be a non-null, empty array; any argument at all is rejected before
      // the editor is touched.
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (0 != arguments.Length)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      // With no focused CFC editor the batch command does nothing and reports no error.
      CFCEditor cfcEditor = Common.FocusedCFCEditor;
      if (cfcEditor != null)
      {
        cfcEditor.SelectConnectedPins();
      }
    }

    #endregion
  }

  #endregion

  #region class ExplictRoutingCommand

  /// <summary>Command to route all connections</summary>
  [TypeGuid("{08EA4856-29FD-40AD-A1DD-090070662CF3}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_route_all_connections.htm")]
  public class ExplictRoutingCommand : IStandardCommand, ICommand
  {
    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    private static readonly string[] BATCH_COMMAND = new string[] { "cfc", "routeallconnections" };

    /// <summary>Create default arguments for this command</summary>
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region IStandardCommand Members

    /// <summary>A new ui-object subscribes this command object; so it is updated</summary>
    public void AddedToUI()
    {
    }

    /// <summary>One ui-object discharges the commands; so the command will no longer be updated</summary>
    public void RemovedFromUI()
    {
    }

    /// <summary>The category to which the command belongs</summary>
    public Guid Category
    {
      get { return CFCCommandCategory.TypeGuid; }
    }

    /// <summary>The human readable name of the command</summary>
    public string Name
    {
      get { return Strings.ExplictRoutingCommand_Name; }
    }

    /// <summary>A human readable description of the command</summary>
    public string Description
    {
      get { return Strings.ExplictRoutingCommand_Description; }
    }

    /// <summary>The tool tip text of the command</summary>
    /// <remarks>In general, this is equal to the command name</remarks>
    public string ToolTipText
    {
      get { return Name; }
    }

    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon SmallIcon
    {
      get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.ExplicitRoutingSmall.ico"); }
    }
    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon LargeIcon
    {
      get { return this.SmallIcon; }
    }

    /// <summary> Support to enable / disable a command</summary>
    /// <remarks>Each UI object to which this command belongs will retrieve the state of the command by
    /// calling this property.</remarks>
    /// <value><c>true</c> if enabled <c>false</c> otherwise</value>
    public bool Enabled
    {
      get
      {
        CFCEditor cfcEditor = Common.FocusedCFCEditor;
        // Disabled when no CFC editor has focus; otherwise the editor decides whether routing is
        // possible.
        return cfcEditor == null ? false : cfcEditor.CanExplicitRouting;
      }
    }

    /// <summary>Determines whether the command is visible in a specific UI object
    /// </summary>
    /// <param name="bContextMenu"><c>true</c> if this command should be visible in a context menu</param>
    /// <returns><c>true</c> if the command wants to show up at all for the specified context
    /// </returns>
    public bool IsVisible(bool bContextMenu)
    {
      if (bContextMenu)
        return Common.FocusedCFCEditor != null;
      return Common.IsEditingCFCObject;
    }

    #endregion

    #region IBatchCommand Members

    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>Executes the command in a batch context</summary>
    /// <overloads>Execute the command in a batch context.
    /// <para/>Since 2.3.4.33
    /// </overloads>
    /// <param name="arguments">Command arguments</param>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (0 != arguments.Length)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor cfcEditor = Common.FocusedCFCEditor;
      if (cfcEditor != null)
      {
        cfcEditor.ExplicitRouting();
      }
    }

    #endregion
  }

  #endregion

  #region class CreateControlpointCommand

  /// <summary>Command to create a control point</summary>
  [TypeGuid("{AF46EB34-B5D0-4226-A30A-CD4B08AAD3AB}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_create_control_point.htm")]
  public class CreateControlpointCommand : IStandardCommand, ICommand
  {
    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    private static readonly string[] BATCH_COMMAND = new string[] { "cfc", "createcheckpoint" };

    /// <summary>Create default arguments for this command</summary>
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region IStandardCommand Members

    /// <summary>A new ui-object subscribes this command object; so it is updated</summary>
    public void AddedToUI()
    {
    }

    /// <summary>One ui-object discharges the commands; so the command will no longer be updated</summary>
    public void RemovedFromUI()
    {
    }

    /// <summary>The category to which the command belongs</summary>
    public Guid Category
    {
      get { return CFCCommandCategory.TypeGuid; }
    }

    /// <summary>The human readable name of the command</summary>
    public string Name
    {
      get { return Strings.CreateControlpointCommand_Name; }
    }

    /// <summary>A human readable description of the command</summary>
    public string Description
    {
      get { return Strings.CreateControlpointCommand_Description; }
    }

    /// <summary>The tool tip text of the command</summary>
    /// <remarks>In general, this is equal to the command name</remarks>
    public string ToolTipText
    {
      get { return Name; }
    }

    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon SmallIcon
    {
      get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.PointerControlpoint.ico"); }
    }
    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon LargeIcon
    {
      // No large image is supplied for this command, although a small one exists.
      get { return null; }
    }

    /// <summary> Support to enable / disable a command</summary>
    /// <remarks>Each UI object to which this command belongs will retrieve the state of the command by
    /// calling this property.</remarks>
    /// <value><c>true</c> if enabled <c>false</c> otherwise</value>
    public bool Enabled
    {
      get
      {
        CFCEditor cfcEditor = Common.FocusedCFCEditor;
        // Disabled when no CFC editor has focus; otherwise the editor decides whether a control
        // point can be created.
        return cfcEditor == null ? false : cfcEditor.CanCreateControlpoint;
      }
    }

    /// <summary>Determines whether the command is visible in a specific UI object
    /// </summary>
    /// <param name="bContextMenu"><c>true</c> if this command should be visible in a context menu</param>
    /// <returns><c>true</c> if the command wants to show up at all for the specified context
    /// </returns>
    public bool IsVisible(bool bContextMenu)
    {
      if (bContextMenu)
        return Common.FocusedCFCEditor != null;
      return Common.IsEditingCFCObject;
    }

    #endregion

    #region IBatchCommand Members

    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>Executes the command in a batch context</summary>
    /// <overloads>Execute the command in a batch context.
    /// <para/>Since 2.3.4.33
    /// </overloads>
    /// <param name="arguments">Command arguments</param>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (0 != arguments.Length)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor cfcEditor = Common.FocusedCFCEditor;
      if (cfcEditor != null)
      {
        cfcEditor.CreateControlpoint();
      }
    }

    #endregion
  }

  #endregion

  #region class RemoveControlpointCommand

  /// <summary>Command to remove a control point</summary>
  [TypeGuid("{28E7CAC5-BABE-4996-AF04-EA8159A8C4C3}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_remove_control_point.htm")]
  public class RemoveControlpointCommand : IStandardCommand, ICommand
  {
    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    private static readonly string[] BATCH_COMMAND = new string[] { "cfc", "removecheckpoint" };

    /// <summary>Create default arguments for this command</summary>
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region IStandardCommand Members

    /// <summary>A new ui-object subscribes this command object; so it is updated</summary>
    public void AddedToUI()
    {
    }

    /// <summary>One ui-object discharges the commands; so the command will no longer be updated</summary>
    public void RemovedFromUI()
    {
    }

    /// <summary>The category to which the command belongs</summary>
    public Guid Category
    {
      get { return CFCCommandCategory.TypeGuid; }
    }

    /// <summary>The human readable name of the command</summary>
    public string Name
    {
      get { return Strings.RemoveControlpointCommand_Name; }
    }

    /// <summary>A human readable description of the command</summary>
    public string Description
    {
      get { return Strings.RemoveControlpointCommand_Description; }
    }

    /// <summary>The tool tip text of the command</summary>
    /// <remarks>In general, this is equal to the command name</remarks>
    public string ToolTipText
    {
      get { return Name; }
    }

    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon SmallIcon
    {
      get { return null; }
    }
    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon LargeIcon
    {
      get { return null; }
    }

    /// <summary> Support to enable / disable a command</summary>
    /// <remarks>Each UI object to which this command belongs will retrieve the state of the command by
    /// calling this property.</remarks>
    /// <value><c>true</c> if enabled <c>false</c> otherwise</value>
    public bool Enabled
    {
      get
      {
        CFCEditor cfcEditor = Common.FocusedCFCEditor;
        // Disabled when no CFC editor has focus; otherwise the editor decides whether a control
        // point can be removed.
        return cfcEditor == null ? false : cfcEditor.CanRemoveControlpoint;
      }
    }

    /// <summary>Determines whether the command is visible in a specific UI object
    /// </summary>
    /// <param name="bContextMenu"><c>true</c> if this command should be visible in a context menu</param>
    /// <returns><c>true</c> if the command wants to show up at all for the specified context
    /// </returns>
    public bool IsVisible(bool bContextMenu)
    {
      if (bContextMenu)
        return Common.FocusedCFCEditor != null;
      return Common.IsEditingCFCObject;
    }

    #endregion

    #region IBatchCommand Members

    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>Executes the command in a batch context</summary>
    /// <overloads>Execute the command in a batch context.
    /// <para/>Since 2.3.4.33
    /// </overloads>
    /// <param name="arguments">Command arguments</param>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (0 != arguments.Length)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor cfcEditor = Common.FocusedCFCEditor;
      if (cfcEditor != null)
      {
        cfcEditor.RemoveControlpoint();
      }
    }

    #endregion
  }

  #endregion

  #region ClearCheckpoints

  /// <summary>Command to clear all control point</summary>
  [TypeGuid("{4CF0815A-85E8-4A9C-AEE6-FB7621C1EB83}")]
  public class ClearCheckpointsCommand : IStandardCommand, ICommand
  {
    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    private static readonly string[] BATCH_COMMAND = new string[] { "cfc", "clearcheckpoints" };

    /// <summary>Create default arguments for this command</summary>
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region IStandardCommand Members

    /// <summary>A new ui-object subscribes this command object; so it is updated</summary>
    public void AddedToUI()
    {
    }

    /// <summary>One ui-object discharges the commands; so the command will no longer be updated</summary>
    public void RemovedFromUI()
    {
    }

    /// <summary>The category to which the command belongs</summary>
    public Guid Category
    {
      get { return CFCCommandCategory.TypeGuid; }
    }

    /// <summary>The human readable name of the command</summary>
    public string Name
    {
      get { return Strings.ClearControlpointsCommand_Name; }
    }

    /// <summary>A human readable description of the command</summary>
    public string Description
    {
      get { return Strings.ClearControlpointsCommand_Description; }
    }

    /// <summary>The tool tip text of the command</summary>
    /// <remarks>In general, this is equal to the command name</remarks>
    public string ToolTipText
    {
      get { return Name; }
    }

    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon SmallIcon
    {
      get { return null; }
    }
    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon LargeIcon
    {
      get { return null; }
    }

    /// <summary> Support to enable / disable a command</summary>
    /// <remarks>Each UI object to which this command belongs will retrieve the state of the command by
    /// calling this property.</remarks>
    /// <value><c>true</c> if enabled <c>false</c> otherwise</value>
    public bool Enabled
    {
      get
      {
        // Always disabled and never visible, so this command can only be reached through its batch
        // command string.
        return false;
      }
    }

    /// <summary>Determines whether the command is visible in a specific UI object
    /// </summary>
    /// <param name="bContextMenu"><c>true</c> if this command should be visible in a context menu</param>
    /// <returns><c>true</c> if the command wants to show up at all for the specified context
    /// </returns>
    public bool IsVisible(bool bContextMenu)
    {
      // command is not part of the standard UI
      return false;
    }

    #endregion

    #region IBatchCommand Members

    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>Executes the command in a batch context</summary>
    /// <overloads>Execute the command in a batch context.
    /// <para/>Since 2.3.4.33
    /// </overloads>
    /// <param name="arguments">Command arguments</param>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (0 != arguments.Length)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor cfcEditor = Common.FocusedCFCEditor;
      if (cfcEditor != null)
      {
        // Runs regardless of Enabled, which is always false; a batch caller still clears the
        // control points of the focused editor.
        cfcEditor.ClearCheckpoints();
      }
    }

    #endregion
  }

  #endregion

  #region class CreateElementGroupCommand

  /// <summary>Command to group elements</summary>
  [TypeGuid("{EDC96A5C-81EF-4C64-8808-7D879543A929}")]
  public class CreateElementGroupCommand : IStandardCommand, ICommand
  {
    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    private static readonly string[] BATCH_COMMAND = new string[] { "cfc", "createelementgroup" };

    /// <summary>Create default arguments for this command</summary>
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region IStandardCommand Members

    /// <summary>A new ui-object subscribes this command object; so it is updated</summary>
    public void AddedToUI()
    {
    }

    /// <summary>One ui-object discharges the commands; so the command will no longer be updated</summary>
    public void RemovedFromUI()
    {
    }

    /// <summary>The category to which the command belongs</summary>
    public Guid Category
    {
      get { return CFCCommandCategory.TypeGuid; }
    }

    /// <summary>The human readable name of the command</summary>
    public string Name
    {
      get { return Strings.CreateElementGroupCommand_Name; }
    }

    /// <summary>A human readable description of the command</summary>
    public string Description
    {
      get { return Strings.CreateElementGroupCommand_Description; }
    }

    /// <summary>The tool tip text of the command</summary>
    /// <remarks>In general, this is equal to the command name</remarks>
    public string ToolTipText
    {
      get
      {
        return this.Name;
      }
    }

    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon SmallIcon
    {
      get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.CreateGroup.ico"); }
    }
    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon LargeIcon
    {
      get { return this.SmallIcon; }
    }

    /// <summary> Support to enable / disable a command</summary>
    /// <value><c>true</c> if enabled <c>false</c> otherwise</value>
    public bool Enabled
    {
      get
      {
        CFCEditor cfcEditor = Common.FocusedCFCEditor;
        // Disabled when no CFC editor has focus; otherwise the editor decides whether the
        // selection can be grouped.
        return cfcEditor == null ? false : cfcEditor.CanCreateElementGroup;
      }
    }

    /// <summary>Determines whether the command is visible in a specific UI object
    /// </summary>
    /// <param name="bContextMenu"><c>true</c> if this command should be visible in a context menu</param>
    /// <returns><c>true</c> if the command wants to show up at all for the specified context
    /// </returns>
    public bool IsVisible(bool bContextMenu)
    {
      if (bContextMenu)
        return Common.FocusedCFCEditor != null;
      return Common.IsEditingCFCObject;
    }

    #endregion

    #region IBatchCommand Members

    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>Executes the command in a batch context</summary>
    /// <overloads>Execute the command in a batch context.
    /// <para/>Since 2.3.4.33
    /// </overloads>
    /// <param name="arguments">Command arguments</param>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (0 != arguments.Length)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor cfcEditor = Common.FocusedCFCEditor;
      if (cfcEditor != null)
      {
        cfcEditor.CreateElementGroup();
      }
    }

    #endregion
  }

  #endregion

  #region class UngroupElementsCommand

  /// <summary>Command to ungroup elements</summary>
  [TypeGuid("{C162F204-C7E0-4E1C-BC04-95D7AAB64D09}")]
  public class UngroupElementsCommand : IStandardCommand, ICommand
  {
    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    private static readonly string[] BATCH_COMMAND = new string[] { "cfc", "ungroupelements" };

    /// <summary>Create default arguments for this command</summary>
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region IStandardCommand Members

    /// <summary>A new ui-object subscribes this command object; so it is updated</summary>
    public void AddedToUI()
    {
    }

    /// <summary>One ui-object discharges the commands; so the command will no longer be updated</summary>
    public void RemovedFromUI()
    {
    }

    /// <summary>The category to which the command belongs</summary>
    public Guid Category
    {
      get { return CFCCommandCategory.TypeGuid; }
    }

    /// <summary>The human readable name of the command</summary>
    public string Name
    {
      get { return Strings.UngroupElementsCommand_Name; }
    }

    /// <summary>A human readable description of the command</summary>
    public string Description
    {
      get { return Strings.UngroupElementsCommand_Description; }
    }

    /// <summary>The tool tip text of the command</summary>
    /// <remarks>In general, this is equal to the command name</remarks>
    public string ToolTipText
    {
      get
      {
        return this.Name;
      }
    }

    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon SmallIcon
    {
      get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.RepealGroup.ico"); }
    }
    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon LargeIcon
    {
      get { return this.SmallIcon; }
    }

    /// <summary> Support to enable / disable a command</summary>
    /// <value><c>true</c> if enabled <c>false</c> otherwise</value>
    public bool Enabled
    {
      get
      {
        CFCEditor cfcEditor = Common.FocusedCFCEditor;
        // Disabled when no CFC editor has focus; otherwise the editor decides whether a group can
        // be dissolved.
        return cfcEditor == null ? false : cfcEditor.CanUngroupElements;
      }
    }

    /// <summary>Determines whether the command is visible in a specific UI object
    /// </summary>
    /// <param name="bContextMenu"><c>true</c> if this command should be visible in a context menu</param>
    /// <returns><c>true</c> if the command wants to show up at all for the specified context
    /// </returns>
    public bool IsVisible(bool bContextMenu)
    {
      if (bContextMenu)
        return Common.FocusedCFCEditor != null;
      return Common.IsEditingCFCObject;
    }

    #endregion

    #region IBatchCommand Members

    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>Executes the command in a batch context</summary>
    /// <overloads>Execute the command in a batch context.
    /// <para/>Since 2.3.4.33
    /// </overloads>
    /// <param name="arguments">Command arguments</param>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (0 != arguments.Length)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor cfcEditor = Common.FocusedCFCEditor;
      if (cfcEditor != null)
      {
        cfcEditor.UngroupElements();
      }
    }

    #endregion
  }

  #endregion

  #region class AddInputPinToComplexElementCommand

  /// <summary>Command to add a pin to the element</summary>
  [TypeGuid("{FFA7CB58-C0BC-4AC1-8D6A-6670891945B9}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_add_input_pin.htm")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/cfc_add_input_pin.htm")]
  public class AddInputPinToComplexElementCommand : IStandardCommand, ICommand
  {
    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    private static readonly string[] BATCH_COMMAND = new string[] { "cfc", "addinputpin" };

    /// <summary>Create default arguments for this command</summary>
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region IStandardCommand Members

    /// <summary>A new ui-object subscribes this command object; so it is updated</summary>
    public void AddedToUI()
    {
    }

    /// <summary>One ui-object discharges the commands; so the command will no longer be updated</summary>
    public void RemovedFromUI()
    {
    }

    /// <summary>The category to which the command belongs</summary>
    public Guid Category
    {
      get { return CFCCommandCategory.TypeGuid; }
    }

    /// <summary>The human readable name of the command</summary>
    public string Name
    {
      get { return Strings.AddInputPinToComplexElementCommand_Name; }
    }

    /// <summary>A human readable description of the command</summary>
    public string Description
    {
      get { return Strings.AddInputPinToComplexElementCommand_Description; }
    }

    /// <summary>The tool tip text of the command</summary>
    /// <remarks>In general, this is equal to the command name</remarks>
    public string ToolTipText
    {
      get { return Name; }
    }

    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon SmallIcon
    {
      get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.InputPinSmall.ico"); }
    }
    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon LargeIcon
    {
      get { return this.SmallIcon; }
    }

    /// <summary> Support to enable / disable a command</summary>
    /// <remarks>Each UI object to which this command belongs will retrieve the state of the command by
    /// calling this property.</remarks>
    /// <value><c>true</c> if enabled <c>false</c> otherwise</value>
    public bool Enabled
    {
      get
      {
        CFCEditor cfcEditor = Common.FocusedCFCEditor;
        // Disabled when no CFC editor has focus; otherwise the editor decides whether an input pin
        // can be added.
        return cfcEditor == null ? false : cfcEditor.CanAddInputPin;
      }
    }

    /// <summary>Determines whether the command is visible in a specific UI object
    /// </summary>
    /// <param name="bContextMenu"><c>true</c> if this command should be visible in a context menu</param>
    /// <returns><c>true</c> if the command wants to show up at all for the specified context
    /// </returns>
    public bool IsVisible(bool bContextMenu)
    {
      if (bContextMenu)
        return Common.FocusedCFCEditor != null;
      return Common.IsEditingCFCObject;
    }

    #endregion

    #region IBatchCommand Members

    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>Executes the command in a batch context</summary>
    /// <overloads>Execute the command in a batch context.
    /// <para/>Since 2.3.4.33
    /// </overloads>
    /// <param name="arguments">Command arguments</param>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (0 != arguments.Length)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor cfcEditor = Common.FocusedCFCEditor;
      if (cfcEditor != null)
      {
        cfcEditor.AddInputPinToComplexElement();
      }
    }

    #endregion
  }

  #endregion

  #region class AddOutputToComplexElementCommand

  /// <summary>Command to add a pin to the element</summary>
  [TypeGuid("{D308AB34-8D2B-4DFD-ABF5-DE7FC3DA39B1}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_add_output_pin.htm")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/cfc_add_output_pin.htm")]
  class AddOutputToComplexElementCommand : IStandardCommand, ICommand
  {
    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    private static readonly string[] BATCH_COMMAND = new string[] { "cfc", "addoutputpin" };

    /// <summary>Create default arguments for this command</summary>
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region IStandardCommand Members

    /// <summary>A new ui-object subscribes this command object; so it is updated</summary>
    public void AddedToUI()
    {
    }

    /// <summary>One ui-object discharges the commands; so the command will no longer be updated</summary>
    public void RemovedFromUI()
    {
    }

    /// <summary>The category to which the command belongs</summary>
    public Guid Category
    {
      get { return CFCCommandCategory.TypeGuid; }
    }

    /// <summary>The human readable name of the command</summary>
    public string Name
    {
      get { return Strings.AddOutputToComplexElementCommand_Name; }
    }

    /// <summary>A human readable description of the command</summary>
    public string Description
    {
      get { return Strings.AddOutputToComplexElementCommand_Description; }
    }

    /// <summary>The tool tip text of the command</summary>
    /// <remarks>In general, this is equal to the command name</remarks>
    public string ToolTipText
    {
      get { return this.Name; }
    }

    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon SmallIcon
    {
      get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OutputPinSmall.ico"); }
    }
    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon LargeIcon
    {
      get { return this.SmallIcon; }
    }

    /// <summary> Support to enable / disable a command</summary>
    /// <remarks>Each UI object to which this command belongs will retrieve the state of the command by
    /// calling this property.</remarks>
    /// <value><c>true</c> if enabled <c>false</c> otherwise</value>
    public bool Enabled
    {
      get
      {
        CFCEditor cfcEditor = Common.FocusedCFCEditor;
        // Disabled when no CFC editor has focus; otherwise the editor decides whether an output
        // pin can be added.
        return cfcEditor == null ? false : cfcEditor.CanAddOutputPin;
      }
    }

    /// <summary>Determines whether the command is visible in a specific UI object
    /// </summary>
    /// <param name="bContextMenu"><c>true</c> if this command should be visible in a context menu</param>
    /// <returns><c>true</c> if the command wants to show up at all for the specified context
    /// </returns>
    public bool IsVisible(bool bContextMenu)
    {
      if (bContextMenu)
        return Common.FocusedCFCEditor != null;
      return Common.IsEditingCFCObject;
    }

    #endregion

    #region IBatchCommand Members

    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>Executes the command in a batch context</summary>
    /// <overloads>Execute the command in a batch context.
    /// <para/>Since 2.3.4.33
    /// </overloads>
    /// <param name="arguments">Command arguments</param>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (0 != arguments.Length)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor cfcEditor = Common.FocusedCFCEditor;
      if (cfcEditor != null)
      {
        cfcEditor.AddOutputPinToComplexElement();
      }
    }

    #endregion
  }

  #endregion

  #region Unlock Connection

  /// <summary>Command to unlock a connection</summary>
  [TypeGuid("{89B3DF8C-9456-4B60-A1DC-36EB3A1AE2FF}")]
  public class UnlockConnectionCommand : IStandardCommand, ICommand
  {
    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    private static readonly string[] BATCH_COMMAND = new string[] { "cfc", "unlockconnection" };

    /// <summary>Create default arguments for this command</summary>
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region IStandardCommand Members

    /// <summary>A new ui-object subscribes this command object; so it is updated</summary>
    public void AddedToUI()
    {
    }

    /// <summary>One ui-object discharges the commands; so the command will no longer be updated</summary>
    public void RemovedFromUI()
    {
    }

    /// <summary>The category to which the command belongs</summary>
    public Guid Category
    {
      get { return CFCCommandCategory.TypeGuid; }
    }

    /// <summary>The human readable name of the command</summary>
    public string Name
    {
      get { return Strings.UnlockConnection_Name; }
    }

    /// <summary>A human readable description of the command</summary>
    public string Description
    {
      get { return Strings.UnlockConnection_Description; }
    }

    /// <summary>The tool tip text of the command</summary>
    /// <remarks>In general, this is equal to the command name</remarks>
    public string ToolTipText
    {
      get { return this.Name; }
    }

    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon SmallIcon
    {
      get {
        try
        {
          // The bitmap is turned into an icon on every read of this property, and LargeIcon reads
          // it again, so each access yields a new icon built from a new handle.
          Bitmap bmp = APEnvironment.Engine.ResourceManager.GetBitmap(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.PadlockOpen.png");
          // Without an argument MakeTransparent treats the bitmap's default transparent colour as
          // transparent.
          bmp.MakeTransparent();
          return Icon.FromHandle(bmp.GetHicon());
        }
        catch (Exception)
        {
          return null;
        }
      }
    }
    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon LargeIcon
    {
      get { return this.SmallIcon; }
    }

    /// <summary> Support to enable / disable a command</summary>
    /// <remarks>Each UI object to which this command belongs will retrieve the state of the command by
    /// calling this property.</remarks>
    /// <value><c>true</c> if enabled <c>false</c> otherwise</value>
    public bool Enabled
    {
      get
      {
        CFCEditor cfcEditor = Common.FocusedCFCEditor;
        // Disabled when no CFC editor has focus; otherwise the editor decides whether connections
        // can be unlocked.
        return cfcEditor == null ? false : cfcEditor.CanUnlockConnections;
      }
    }

    /// <summary>Determines whether the command is visible in a specific UI object
    /// </summary>
    /// <param name="bContextMenu"><c>true</c> if this command should be visible in a context menu</param>
    /// <returns><c>true</c> if the command wants to show up at all for the specified context
    /// </returns>
    public bool IsVisible(bool bContextMenu)
    {
      if (bContextMenu)
        return Common.FocusedCFCEditor != null;
      return Common.IsEditingCFCObject;
    }

    #endregion

    #region IBatchCommand Members

    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>Executes the command in a batch context</summary>
    /// <overloads>Execute the command in a batch context.
    /// <para/>Since 2.3.4.33
    /// </overloads>
    /// <param name="arguments">Command arguments</param>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (0 != arguments.Length)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor cfcEditor = Common.FocusedCFCEditor;
      if (cfcEditor != null)
      {
        cfcEditor.UnlockConnections();
      }
    }

    #endregion
  }

  #endregion

  #region Incur parameter values

  /// <summary>Command "incur parameter values"</summary>
  [TypeGuid("{59BE6273-9882-4656-B832-92A1F57BBFE1}")]
  public class IncurParameterValuesCommand : IStandardCommand, ICommand
  {
    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    private static readonly string[] BATCH_COMMAND = new string[] { "cfc", "incurparametervalues" };

    /// <summary>Create default arguments for this command</summary>
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region IStandardCommand Members

    /// <summary>A new ui-object subscribes this command object; so it is updated</summary>
    public void AddedToUI()
    {
    }

    /// <summary>One ui-object discharges the commands; so the command will no longer be updated</summary>
    public void RemovedFromUI()
    {
    }

    /// <summary>The category to which the command belongs</summary>
    public Guid Category
    {
      get { return CFCCommandCategory.TypeGuid; }
    }

    /// <summary>The human readable name of the command</summary>
    public string Name
    {
      get { return Strings.IncurPreparedParametersCommand_Name; }
    }

    /// <summary>A human readable description of the command</summary>
    public string Description
    {
      get { return Strings.IncurPreparedParametersCommand_Description; }
    }

    /// <summary>The tool tip text of the command</summary>
    /// <remarks>In general, this is equal to the command name</remarks>
    public string ToolTipText
    {
      get { return this.Name; }
    }

    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon SmallIcon
    {
      get { return null; }
    }
    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon LargeIcon
    {
      get { return this.SmallIcon; }
    }

    /// <summary> Support to enable / disable a command</summary>
    /// <remarks>Each UI object to which this command belongs will retrieve the state of the command by
    /// calling this property.</remarks>
    /// <value><c>true</c> if enabled <c>false</c> otherwise</value>
    public bool Enabled
    {
      get
      {
        CFCEditor cfcEditor = Common.FocusedCFCEditor;
        // Disabled when no CFC editor has focus; otherwise the editor decides whether prepared
        // parameter values can be applied.
        return cfcEditor == null ? false : cfcEditor.CanIncurPreparedParameters;
      }
    }

    /// <summary>Determines whether the command is visible in a specific UI object
    /// </summary>
    /// <param name="bContextMenu"><c>true</c> if this command should be visible in a context menu</param>
    /// <returns><c>true</c> if the command wants to show up at all for the specified context
    /// </returns>
    public bool IsVisible(bool bContextMenu)
    {
      // Visible only in a context menu of a focused editor; it never shows up in the main menu or
      // toolbar.
      return bContextMenu && Common.FocusedCFCEditor != null;
    }

    #endregion

    #region IBatchCommand Members

    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>Executes the command in a batch context</summary>
    /// <overloads>Execute the command in a batch context.
    /// <para/>Since 2.3.4.33
    /// </overloads>
    /// <param name="arguments">Command arguments</param>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (0 != arguments.Length)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      CFCEditor cfcEditor = Common.FocusedCFCEditor;
      if (cfcEditor != null)
      {
        cfcEditor.IncurPreparedParameters();
      }
    }

    #endregion
  }

  #endregion

  #region Incur parameter values for all objects

  /// <summary>Command "incur parameter values for all objects"</summary>
  [TypeGuid("{904EB0A0-5CB0-45FB-B0AD-E3E84FF04CC0}")]
  public class IncurParameterValuesAllObjectsCommand : IStandardCommand, ICommand
  {
    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    private static readonly string[] BATCH_COMMAND = new string[] { "cfc", "incurparametervaluesallobjects" };

    /// <summary>Create default arguments for this command</summary>
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    #region IStandardCommand Members

    /// <summary>A new ui-object subscribes this command object; so it is updated</summary>
    public void AddedToUI()
    {
    }

    /// <summary>One ui-object discharges the commands; so the command will no longer be updated</summary>
    public void RemovedFromUI()
    {
    }

    /// <summary>The category to which the command belongs</summary>
    public Guid Category
    {
      get { return CFCCommandCategory.TypeGuid; }
    }

    /// <summary>The human readable name of the command</summary>
    public string Name
    {
      get { return Strings.IncurPreparedParametersAllObjectsCommand_Name; }
    }

    /// <summary>A human readable description of the command</summary>
    public string Description
    {
      get { return Strings.IncurPreparedParametersAllObjectsCommand_Description; }
    }

    /// <summary>The tool tip text of the command</summary>
    /// <remarks>In general, this is equal to the command name</remarks>
    public string ToolTipText
    {
      get { return this.Name; }
    }

    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon SmallIcon
    {
      get { return null; }
    }
    /// <summary>Image for the command to be displayed in small (toolbar) or big (toolbox) size
    /// <c>null</c> if no image available.</summary>
    public Icon LargeIcon
    {
      get { return this.SmallIcon; }
    }

    /// <summary>Determines whether the command is visible in a specific UI object
    /// </summary>
    /// <param name="bContextMenu"><c>true</c> if this command should be visible in a context menu</param>
    /// <returns><c>true</c> if the command wants to show up at all for the specified context
    /// </returns>
    public bool IsVisible(bool bContextMenu)
    {
      // Outside a context menu the command is always visible, even when no CFC object is being
      // edited; inside a context menu it needs a focused editor.
      return !bContextMenu || Common.FocusedCFCEditor != null;
    }

    #endregion

    #region IBatchCommand Members

    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>Executes the command in a batch context</summary>
    /// <overloads>Execute the command in a batch context.
    /// <para/>Since 2.3.4.33
    /// </overloads>
    /// <param name="arguments">Command arguments</param>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      if (0 != arguments.Length)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      // Unlike the per-editor commands this does not depend on a focused editor, so it also runs
      // from a batch when no CFC editor has focus.
      APEnvironment.CFCPreparedParameterHandler.SavePreparedParameters();
    }

    /// <summary>Support to enable / disable a command</summary>
    /// <remarks>Each UI object to which this command belongs will retrieve the state of the command by
    /// calling this property.</remarks>
    /// <value><c>true</c> if enabled <c>false</c> otherwise</value>
    public bool Enabled
    {
      get
      {
        // Enabled only when at least one object reports values still pending; an object listed by
        // the handler whose pending entry cannot be retrieved, or whose values are no longer
        // pending, does not count. With no listed objects the command is disabled without querying
        // any entry.
        List<Guid> objs = APEnvironment.CFCPreparedParameterHandler.ObjectsWithPendingPreparedParameters.ToList();
        if (objs.Count == 0)
          return false;
    
        return objs.Exists(g =>
        {
          IPendingPreparedParameters objParam;
          return APEnvironment.CFCPreparedParameterHandler.TryGetPendingPreparedParameters(g, out objParam) && objParam.PreparedValuesPending;
        });
      }
    }


    #endregion
  }

  #endregion

  #region class PrepareBoxForForceCommand

  /// <summary>Command to prepare boxes for online changes (action: set instead of assign)</summary>
  [TypeGuid("{5EA86F85-21AB-427F-B927-654B649463AD}")]
  [AssociatedOnlineHelpTopic("ELREVIA.chm::/_cds_cmd_cfc_prepare_box_for_force.htm")]
  public class PrepareBoxForForceCommand : IToggleCommand, ICommand
  {
    /// <inheritdoc />
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>Guid that identifies the category that this command belongs to.</summary>
    public Guid Category
    {
      get { return CFCCommandCategory.TypeGuid; }
    }

    /// <inheritdoc />
    public bool Checked
    {
      // The checked state follows the focused editor; with no focused editor the toggle shows
      // unchecked.
      get { return Common.FocusedCFCEditor?.IsPrepareBoxForForce ?? false; }
    }

    /// <inheritdoc />
    public string Description
    {
      get { return Strings.PrepareBoxForForceCommand_Description; }
    }

    /// <inheritdoc />
    public bool Enabled
    {
      // Disabled when no CFC editor has focus.
      get { return Common.FocusedCFCEditor?.CanPrepareBoxForForce ?? false; }
    }

    /// <inheritdoc />
    public Icon LargeIcon
    {
      get { return this.SmallIcon; }
    }

    /// <inheritdoc />
    public string Name
    {
      get { return Strings.PrepareBoxForForceCommand_Name; }
    }

    /// <inheritdoc />
    public bool RadioCheck
    {
      get { return false; }
    }

    /// <inheritdoc />
    public Icon SmallIcon
    {
      get { return null; }
    }

    /// <inheritdoc />
    public string ToolTipText
    {
      // Unlike the other commands in this file, the tool tip shows the description rather than the
      // name.
      get { return this.Description; }
    }

    /// <inheritdoc />
    public void AddedToUI()
    {

    }

    /// <inheritdoc />
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    /// <inheritdoc />
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");

      // Same argument rule as the other batch commands: null throws, any argument throws.
      if (0 != arguments.Length)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

      try
      {
        // The editor may abort the preparation by throwing OperationCanceledException; that is
        // treated as a normal end of the command, so a cancelled preparation raises no error. Any
        // other exception still propagates to the caller.
        Common.FocusedCFCEditor?.PrepareBoxForForce();
      }
      catch (OperationCanceledException)
      {
        // do nothing
      }
    }

    /// <inheritdoc />
    public bool IsVisible(bool bContextMenu)
    {
      if (bContextMenu)
        return Enabled && Common.FocusedCFCEditor != null;

      return Common.IsEditingCFCObject;
    }

    /// <inheritdoc />
    public void RemovedFromUI()
    {

    }

    /// <summary>Command string to present this command in messages (e.g. in shortcut dialog)</summary>
    private static readonly string[] BATCH_COMMAND = new string[] { "cfc", "prepareforce" };
  }

  #endregion
}
