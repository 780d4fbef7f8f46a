using CodeBaseUI.DeviceEditor;
using CodeBus;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Edit page of CPU events routing parameters.
    /// </summary>
    public class CpuEventsRoutingPage : ICodeBaseEditorPage
    {
        /// <summary>
        /// The page owns this control. Dispose sets it to null, so any member called after disposal
        /// throws NullReferenceException.
        /// </summary>
        private CpuEventsRoutingControl _control;

        /// <summary>
        /// Initializes a new instance of the <see cref="CpuEventsRoutingPage"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">Device editor frame instance.</param>
        public CpuEventsRoutingPage(IDeviceEditorFrame deviceEditorFrame)
        {
            // Initialize control.
            this._control = new CpuEventsRoutingControl(deviceEditorFrame);
        }

        /// <summary>
        /// Gets the page control.
        /// </summary>
        /// <value>
        /// The control.
        /// </value>
        public Control Control
        {
            get
            {
                // Always the same instance, created in the constructor.
                return this._control;
            }
        }

        /// <summary>
        /// Gets the icon for this page.
        /// </summary>
        /// <value>
        /// The icon.
        /// </value>
        public Icon Icon
        {
            get
            {
                // This page has no icon.
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the page.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string PageName
        {
            get
            {
                // The display name comes from localized resources.
                return Strings.CpuEventsRouting_PageName;
            }
        }

        /// <summary>
        /// Gets a unique identifier for this page.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string PageIdentifier
        {
            get
            {
                // A fixed, non-localized text, so the page keeps one identity whatever the UI
                // language.
                return "CpuEventsRouting";
            }
        }

        /// <summary>
        /// Gets the controls that must not be enabled in online mode.
        /// </summary>
        /// <value>
        /// The online mode exclude list.
        /// </value>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                // Forwarded from the control, so the host and the online manager share one list.
                return this._control.OnlineModeExcludeList;
            }
        }

        /// <summary>
        /// Sets a value indicating whether this page is online (logged in).
        /// </summary>
        /// <value>
        ///   <c>true</c> if the page is online (logged in); otherwise, <c>false</c>.
        /// </value>
        public bool IsOnline
        {
            // Setter only. The control's online manager enables or disables the grid.
            set { this._control.UpdateOnlineMode(value); }
        }

        /// <summary>
        /// Gets a value indicating whether this page has online mode which usually means online diagnostics, e.g. string list editor's page.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the page has online mode; otherwise, <c>false</c>.
        /// </value>
        [Obsolete("This property is not more used by IEditorPageAppearance3 and it always returns FALSE.")]
        public bool HasOnlineMode
        {
            // Always false, as the Obsolete attribute states.
            get { return false; }
        }

        /// <summary>
        /// Reloads the page.
        /// </summary>
        public void Reload()
        {
            this._control.Reload();
        }

        /// <summary>
        /// Saves the page.
        /// </summary>
        public void Save()
        {
            this._control.Save();
        }

        /// <summary>
        /// Determines whether this instance can execute standard command the specified command GUID.
        /// </summary>
        /// <param name="commandGuid">The command GUID.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute standard command the specified command GUID; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return this._control.CanExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// Executes the standard command.
        /// </summary>
        /// <param name="commandGuid">The command GUID.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            this._control.ExecuteStandardCommand(commandGuid);
        }

        #region IHighlightable Members

        /// <summary>
        /// Marks an item as requiring attention.
        /// </summary>
        /// <param name="nPosition">The item position.</param>
        /// <param name="nLength">The item length.</param>
        /// <param name="tag">The tag.</param>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        /// <summary>
        /// Highlights the position.
        /// </summary>
        /// <param name="nPosition">The item position.</param>
        /// <param name="nLength">The item length.</param>
        public void Select(long nPosition, int nLength)
        {
            // The grid interprets the position and length.
            this._control.SelectPosition(nPosition, nLength);            
        }

        /// <summary>
        /// Removes all highlighting.
        /// </summary>
        /// <param name="tag">The tag.</param>
        public void UnmarkAll(object tag)
        {
        }

        /// <summary>
        /// Finds the selected element in the list.
        /// </summary>
        /// <param name="lPosition">The lPosition.</param>
        /// <param name="sOffset">The sOffset.</param>
        /// <param name="nLength">The nLength.</param>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // Always reports position -1, offset 0 and length 0, whatever is selected in the grid.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        /// <summary>
        /// Determines whether highlight position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="length">The length.</param>
        public bool CanSelect(long position, int length)
        {
            // Uses the same grid check as Select, so the two agree on which positions are valid.
            return this._control.CanSelectPosition(position, length);
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        ///     <c>true</c> to release both managed and unmanaged resources; 
        ///     <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The null check makes a second Dispose call do nothing, because the first call
                // clears the field.
                if (this._control != null)
                {
                    // Disposing the control also disposes its grid.
                    this._control.Dispose();
                    this._control = null;
                }
            }
        }
    }
}
