/*
 * Base user control for editor pages. It sends the standard Select All and Delete commands to
 * whichever nested container has focus and implements ICommands, and it turns message positions
 * into page positions. TrySelection accepts a position only when its selection identifier matches
 * the page's own, then passes the remaining value to EditorPagePosition, which derived pages
 * override to select something. GetSelection packs the same pair back. Mark, UnmarkAll and Select
 * are accepted but do nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages
{
    public class EditorPageBase : UserControl, IEditorPage3, IEditorPage2, IEditorPage
    {
        #region private Fields
        private System.ComponentModel.IContainer components;
        #endregion

        #region constructor
        public EditorPageBase()
        {
        }
        #endregion

        #region private helper methods
        /// <summary>
        /// Walks down the chain of active controls starting at this page. Returns the first
        /// container on that path that holds focus and implements ICommands, or null if the chain
        /// ends without one.
        /// </summary>
        private ICommands GetFocusedCommandControl()
        {
            ContainerControl container = this;
            ICommands commands = null;
            while (container != null)
            {
                if (container.ContainsFocus)
                {
                    commands = container as ICommands;
                    if (commands != null)
                    {
                        break;
                    }
                }
                container = container.ActiveControl as ContainerControl;
            }
            return commands;
        }
        #endregion

        #region Interface IEditorPage
        /// <summary>
        /// Only Select All and Delete can ever be enabled, and only when the focused command
        /// control reports that it can perform them.
        /// </summary>
        public virtual bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid != CommandGuids.GUID_EDITSELECTALL && commandGuid != CommandGuids.GUID_EDITDELETE)
            {
                return false;
            }

            ICommands commands = GetFocusedCommandControl();
            if (commands != null)
            {
                if (commandGuid == CommandGuids.GUID_EDITSELECTALL)
                {
                    return commands.CanSelectAll;
                }
                if (commandGuid == CommandGuids.GUID_EDITDELETE)
                {
                    return commands.CanDelete;
                }
            }
            return false;
        }

        /// <summary>
        /// Any other command GUID, or the lack of a focused command control, is ignored without a
        /// message.
        /// </summary>
        public virtual void ExecuteStandardCommand(Guid commandGuid)
        {
            ICommands commands = GetFocusedCommandControl();
            if (commands != null)
            {
                if (commandGuid == CommandGuids.GUID_EDITSELECTALL)
                {
                    commands.SelectAll();
                    return;
                }
                if (commandGuid == CommandGuids.GUID_EDITDELETE)
                {
                    commands.DeleteSelectedItems();
                }
            }
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void UnmarkAll(object tag)
        {
        }

        public void Select(long nPosition, int nLength)
        {
        }

        /// <summary>
        /// The offset and length are ignored. The base identifier is 0, and derived pages override
        /// it so that a position reaches only the page that produced it.
        /// </summary>
        public bool TrySelection(long lPosition, short sOffset, int nLength)
        {
            byte bySelectionIdentifier;
            uint uiPosition;
            if (MessagePositionHelper.DecodePosition(lPosition, out bySelectionIdentifier, out uiPosition) && bySelectionIdentifier == EditorPageSelectionIdentifier)
            {
                EditorPagePosition = uiPosition;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The offset and length are always reported as zero.
        /// </summary>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            lPosition = MessagePositionHelper.EncodePosition(EditorPageSelectionIdentifier, EditorPagePosition);
            sOffset = 0;
            nLength = 0;
        }

        public virtual byte EditorPageSelectionIdentifier
        {
            get { return 0; }
        }

        /// <summary>
        /// Plain storage at this level. Overrides may act on the value when it is set.
        /// </summary>
        public virtual uint EditorPagePosition { get; set; }

        public virtual string PageName
        {
            get { return string.Empty; }
        }

        public virtual Icon Icon
        {
            get
            {
                return null;
            }
        }

        public virtual Control Control
        {
            get
            {
                return this;
            }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Releases the designer container when disposing, then disposes the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // EditorPageBase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "EditorPageBase";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
