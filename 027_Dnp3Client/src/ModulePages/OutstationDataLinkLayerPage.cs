using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;


using CodeBaseUI.DeviceEditor;

using Dnp3.Common;

namespace Dnp3.Client.ModulePages
{
    /// <summary>
    /// Represents the Outstation Data Link Layer page.
    /// </summary>
    [TypeGuid("{0d25a785-b07a-490d-9507-98b5e62a8d52}")]
    public class OutstationDataLinkLayerPage : ICodeBaseEditorPage
    {
        #region Fields

        /// <summary>
        /// The page owns this control. Dispose releases it and sets it to null, so the members that
        /// use it cannot be called afterwards.
        /// </summary>
        private OutstationDataLinkLayerControl _control;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OutstationDataLinkLayerPage"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">The device editor frame.</param>
        public OutstationDataLinkLayerPage(IDeviceEditorFrame deviceEditorFrame)
        {
            // The control is built here, so everything it reads from the editor frame happens when
            // the page is created.
            this._control = new OutstationDataLinkLayerControl(deviceEditorFrame);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the user control for this page.
        /// </summary>
        /// <value>The control.</value>
        public Control Control
        {
            get
            {
                return this._control;
            }
        }

        /// <summary>
        /// Gets the icon associated with this page.
        /// </summary>
        /// <value>The icon.</value>
        public Icon Icon
        {
            get
            {
                // This page has no icon.
                return null;
            }
        }

        /// <summary>
        /// 	Gets the name to be displayed for the device editor page.
        /// </summary>
        /// <value>Name of the page</value>
        public string PageName
        {
            get 
            { 
                // The display name comes from the localized string resources.
                return Strings.OutstationDataLinkLayer_PageName; 
            }
        }

        /// <summary>
        /// 	Gets a unique identifier for this device editor page. Used to implement UpdateCmds.
        /// </summary>
        /// <value>Page identifier</value>
        public string PageIdentifier
        {
            get 
            { 
                return "OutstationDataLinkLayer";
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reloads the values from the bindings.
        /// </summary>
        public void Reload()
        {
            this._control.Reload();
        }

        /// <summary>
        /// Persists the current data to the bindings.
        /// </summary>
        public void Save()
        {
            this._control.Save();
        }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="commandGuid">The command GUID.</param>
        /// <returns>Always <c>false</c>.</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard command applies to this page, so ExecuteStandardCommand is never
            // expected to do anything.
            return false;
        }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="commandGuid">The command GUID.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Ignore.
        }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="nPosition">Position of the text marker in the text view.</param>
        /// <param name="nLength">Length of text marker in the text view.</param>
        /// <param name="tag">The tag.</param>
        public void Mark(long nPosition, int nLength, object tag)
        {
            // Ignore.
        }

        /// <summary>
        /// Selects an object in the page.
        /// </summary>
        /// <param name="nPosition">The position.</param>
        /// <param name="nLength">The length.</param>
        public void Select(long nPosition, int nLength)
        {
            // The length is passed along, but the control ignores it.
            this._control.SelectPosition(nPosition, nLength);
        }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="tag">The tag.</param>
        public void UnmarkAll(object tag)
        {
            // Ignore.
        }

        /// <summary>
        /// Gets the position of the current selection.
        /// </summary>
        /// <param name="lPosition">The position.</param>
        /// <param name="sOffset">The offset.</param>
        /// <param name="nLength">The length.</param>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // These are fixed values: the page never reports an actual selection.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        /// <summary>
        /// Determines whether this instance can select object at the specified text position and text length.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="length">The length.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can select object at the specified position; otherwise, <c>false</c>.
        /// </returns>
        public bool CanSelect(long position, int length)
        {
            // This depends only on whether the loader can select the given position.
            return this._control.CanSelectPosition(position, length);
        }

        /// <summary>
        /// Releases the resources used by this <see cref="OutstationDataLinkLayerPage"/>.
        /// </summary>
        public void Dispose()
        {
            // Subclasses release their own resources by overriding Dispose(bool).
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Checking for null and then clearing the field makes a second Dispose call do
            // nothing.
            if (disposing && this._control != null)
            {
                this._control.Dispose();
                this._control = null;
            }
        }
        #endregion
    }
}
