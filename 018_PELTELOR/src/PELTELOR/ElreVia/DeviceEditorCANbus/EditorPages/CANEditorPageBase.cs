/*
 * Provides the base WinForms control for CAN device editor pages. Its main job is routing the
 * Select All and Delete standard commands to the focused nested control that implements ICommands.
 * Marking and selection requests do nothing here, and the safety subclass adds vertical tab
 * appearance values.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.EditorPages
{
    public class CANEditorPageBase : UserControl, IEditorPage3
    {
        /// <summary>
        /// Follows the ActiveControl chain downward from this page and returns the first container
        /// that both contains focus and implements ICommands, so an outer match wins over an inner
        /// one; the walk ends when an active control is not a ContainerControl.
        /// </summary>
        ICommands GetFocusedCommandControl()
        {
            ContainerControl container = this;
            ICommands command = null;
            while (container != null)
            {
                if (container.ContainsFocus)
                {
                    command = container as ICommands;
                    if (command != null)
                        break;
                }
                container = container.ActiveControl as ContainerControl;
            }
            return command;
        }

        /// <summary>
        /// Only Select All and Delete can be enabled, and only when a focused ICommands control
        /// reports it can perform them; every other command GUID gives false.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == CommandGuids.GUID_EDITSELECTALL || commandGuid == CommandGuids.GUID_EDITDELETE)
            {
                ICommands command = GetFocusedCommandControl();
                if (command != null)
                {
                    if (commandGuid == CommandGuids.GUID_EDITSELECTALL)
                        return command.CanSelectAll;
                    if (commandGuid == CommandGuids.GUID_EDITDELETE)
                        return command.CanDelete;
                }
            }
            return false;
        }

        /// <summary>
        /// Command GUIDs other than Select All and Delete are ignored, as is the case of no focused
        /// ICommands control.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            ICommands command = GetFocusedCommandControl();
            if (command != null)
            {
                if (commandGuid == CommandGuids.GUID_EDITSELECTALL)
                    command.SelectAll();
                else if (commandGuid == CommandGuids.GUID_EDITDELETE)
                    command.DeleteSelectedItems();
            }
        }

        public void Mark(long nPosition, int nLength, Object tag)
        {
        }

        public void UnmarkAll(Object tag)
        {
        }

        public void Select(long nPosition, int nLength)
        {
        }

        /// <summary>
        /// Always reports position -1 with zero offset and length, whatever is focused.
        /// </summary>
        public void GetSelection(out long lPosition, out Int16 sOffset, out Int32 nLength)
        {
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        /// <summary>
        /// Subclasses override PageName, Icon and Control; the defaults are an empty name, no icon
        /// and this control itself.
        /// </summary>
        public virtual string PageName
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual Icon Icon
        {
            get { return null; }
        }

        public virtual Control Control
        {
            get { return this; }
        }
    }

    public class CANSafetyEditorPageBase : CANEditorPageBase, IVerticalTabPageAppearance
    {
        public string ToolTipText
        {
            get
            {
                return string.Empty;
            }
        }

        public Color BackgroundColor { get; set; } = Color.Empty;

        public Color MarkerColor { get; set; } = Color.Yellow;
    }
}
