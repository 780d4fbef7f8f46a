using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;
using CodeBaseUI.Managers;
using System.Windows.Forms;

namespace Iec104.Server.ModulePages
{
    /// <summary>
    /// The page type is identified by this GUID, so it must stay fixed.
    /// </summary>
    [TypeGuid("{A092F1B0-8D13-4069-AD95-BFF70658A664}")]
    public class Iec104ServerGeneralParametersPage : ICodeBaseEditorPage, IEditorPage3, IEditorPage2, IEditorPage, IEditorPageAppearance, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Owned by this page and set to null once disposed.
        /// </summary>
        private Iec104ServerGeneralParametersControl _control;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="Iec104ServerGeneralParametersPage"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">The device editor frame.</param>
        public Iec104ServerGeneralParametersPage(IDeviceEditorFrame deviceEditorFrame)
        {
            // The control is created with the page, so its parameters are bound at construction.
            this._control = new Iec104ServerGeneralParametersControl(deviceEditorFrame);
        }

        #endregion

        #region IEditorPage Members

        /// <summary>
        /// Gets the control.
        /// </summary>
        /// <value>The control.</value>
        public Control Control
        {
            get { return this._control; }
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <value>The icon.</value>
        public Icon Icon
        {
            // No icon is shown for this page.
            get { return null; }
        }

        /// <summary>
        /// Gets the name of the page.
        /// </summary>
        /// <value>The name of the page.</value>
        public string PageName
        {
            // Localized display name; the page identifier below is a fixed string and does not
            // change with the language.
            get { return Strings.Iec104ServerGeneral_GeneralParameters; }
        }

        /// <summary>
        /// Gets the page identifier.
        /// </summary>
        /// <value>The page identifier.</value>
        public string PageIdentifier
        {
            get { return "Iec104ServerDeviceGeneralParameters"; }
        }

        /// <summary>
        /// Reloads values to controls.
        /// </summary>
        public void Reload()
        {
            this._control.Reload();
        }

        /// <summary>
        /// Saves values from controls.
        /// </summary>
        public void Save()
        {
            this._control.Save();
        }

        /// <summary>
        /// Returns whether the editor page is able to execute the command with specified guid parameter.
        /// </summary>
        /// <param name="commandGuid">Identifies the command.</param>
        /// <returns>true if command can be executed, else false.</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard command is supported; ExecuteStandardCommand below does nothing.
            return false;
        }

        /// <summary>
        /// Executes the command with specified guid parameter.
        /// </summary>
        /// <param name="commandGuid">Identifies the command.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        #endregion

        #region IEditorPage2 Members

        /// <summary>
        /// Method called to mark a match on this editor page. ElreVia call this method when the method
        /// IEditorPageMarker.Mark is called. 
        /// </summary>
        /// <param name="nPosition">Text position to start maring.</param>
        /// <param name="nLength">Length of text to be marked. </param>
        /// <param name="tag">User tag.</param>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        /// <summary>
        /// Selects the line specified by the given position. 
        /// If the corresponding position is not found the text cursor should be placed before the next position.
        /// </summary>
        /// <param name="nPosition">Text position to start selecting.</param>
        /// <param name="nLength">Length of text to be selected.</param>
        public void Select(long nPosition, int nLength)
        {
            // The length is passed on, but the control selects by start position only.
            this._control.SelectPosition(nPosition, nLength);
        }

        /// <summary>
        /// Unmarks all marked positions. 
        /// </summary>
        /// <param name="tag">User tag.</param>
        public void UnmarkAll(object tag)
        {
        }

        /// <summary>
        /// Gets the current selection. If lPosition is -1 no position could be found.
        /// </summary>
        /// <param name="lPosition">Text position to start getting selection.</param>
        /// <param name="sOffset">Offset (addition) to start the selection.</param>
        /// <param name="nLength">Length of the selection.</param>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // -1 reports that no position was found; this page never reports a selection.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        #endregion

        #region IEditorPage3 Members

        /// <summary>
        /// Check if the next select statement can be processed correctly on the editor page.
        /// </summary>
        /// <param name="position">Position to be selected.</param>
        /// <param name="length">Position lengtht to be selected.</param>
        /// <returns>True if it's able to select.</returns>
        public bool CanSelect(long position, int length)
        {
            // Same rule as Select: only the start position decides.
            return this._control.CanSelectPosition(position, length);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // No finalizer is declared here; this keeps the pattern correct for subclasses that
            // add one.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; 
        /// <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // On the finalizer path (false) no managed objects are touched.
            if (disposing)
            {
                // The null check and reset make a second Dispose a no-op; afterwards Control
                // returns null and Reload or Save would throw NullReferenceException.
                if (this._control != null)
                {
                    this._control.Dispose();
                    this._control = null;
                }
            }
        }

        #endregion
    }
}
