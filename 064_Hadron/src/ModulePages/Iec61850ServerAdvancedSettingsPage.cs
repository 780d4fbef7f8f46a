using System;
using System.Drawing;
using System.Windows.Forms;
using CodeBaseUI.DeviceEditor;
using CodeBus;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Edit page of IEC 61850 server parameters.
    /// </summary>
    [TypeGuid("{504581e6-ad7d-473a-a6ee-fdacd8c87b4e}")]
    public class Iec61850ServerAdvancedSettingsPage : ICodeBaseEditorPage
    {
        /// <summary>
        /// The page owns this control. Dispose sets it to null, so members called after disposal
        /// throw NullReferenceException.
        /// </summary>
        private Iec61850ServerAdvancedSettingsControl _control;

        /// <summary>
        /// Initializes a new instance of the <see cref="Iec61850ServerAdvancedSettingsPage"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">Device editor frame instance.</param>
        public Iec61850ServerAdvancedSettingsPage(IDeviceEditorFrame deviceEditorFrame)
        {
            // The control loads the timeout parameter while it is being constructed.
            this._control = new Iec61850ServerAdvancedSettingsControl(deviceEditorFrame);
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
                // A literal, not read from resources, so it does not follow the UI language.
                return "Advanced Setttings";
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
                // A fixed identifier that keeps the page's identity stable for the host.
                return "AdvancedSettings";
            }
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
            // No standard command is ever offered, so the empty ExecuteStandardCommand has nothing
            // to do.
            return false;
        }

        /// <summary>
        /// Executes the standard command.
        /// </summary>
        /// <param name="commandGuid">The command GUID.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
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
            // Always zero, in line with CanSelect returning false.
            lPosition = 0;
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
            // We have no selection support.
            return false;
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
                    this._control.Dispose();
                    this._control = null;
                }
            }
        }
    }
}
