/*
 * Wraps an IedReportsControl as a device editor page. It supplies a fixed page name and identifier
 * and passes reload, save, standard commands, online mode and selection requests to the control it
 * creates in its constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;
using System.Drawing;

namespace MMS.Client.IEDs.ModulePages
{
	public class IedReportsPage : ICodeBaseEditorPage
	{
		private IedReportsControl control;

		public IedReportsPage(IDeviceEditorFrame deviceEditorFrame)
		{
			this.control = new IedReportsControl(deviceEditorFrame);
		}

		#region IEditorPageAppearance implementation
		public string PageName
		{
			get { return Strings.ReportsPageName; }
		}

		public Icon Icon
		{
			// The page supplies no icon.
			get { return null; }
		}

		public Control Control
		{
			get { return this.control; }
		}

		public string PageIdentifier
		{
			// Fixed identifier of this page, separate from the localized PageName.
			get { return "IEDReportsTab"; }
		}

		public IList<Control> OnlineModeExcludeList
		{
			get { return this.control.OnlineModeExcludeList; }
		}

		public bool IsOnline
		{
			set { this.control.UpdateOnlineMode(value); }
		}

		/// <summary>
		/// Returns false even though the IsOnline setter still passes its value on to the control.
		/// </summary>
		public bool HasOnlineMode
		{
			get { return false; }
		}
		#endregion

		#region IEditorPage implementation

		public void Reload()
		{
			this.control.Reload();
		}

		public void Save()
		{
			this.control.Save();
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return this.control.CanExecuteStandardCommand(commandGuid);
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			this.control.ExecuteStandardCommand(commandGuid);
		}

		#endregion

		#region ISelectionView implementation

		/// <summary>
		/// Marking is not supported here; both this method and UnmarkAll do nothing.
		/// </summary>
		public void Mark(long nPosition, int nLength, object tag)
		{
		}

		public void Select(long nPosition, int nLength)
		{
			this.control.SelectPosition(nPosition, nLength);
		}

		public void UnmarkAll(object tag)
		{
		}

		/// <summary>
		/// Always reports that nothing is selected: position -1, offset 0 and length 0.
		/// </summary>
		public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        /// <summary>
        /// Asks the control's grid whether the given position and length can be selected, which is
        /// the check Select relies on.
        /// </summary>
        public bool CanSelect(long position, int length)
        {
            return this.control.CanSelectPosition(position, length);
        }
        #endregion

        #region Dispose logic
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the control once and clears the field, so a second call does nothing. After
        /// that Control returns null, and every member that forwards to the control throws
        /// NullReferenceException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && control != null)
            {
                control.Dispose();
                control = null;
            }
        }
        #endregion
    }
}
