using PELTELOR.ElreVia.Core.Views;
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace RestorePoints.RestorePoint
{
    /// <summary>
    /// The restore points tool window: it hosts the RestorePointsControl. The view opened last is
    /// the active toolbox until it is disposed.
    /// </summary>
    public class RestorePointsView : UserControl, IView
    {
        public static RestorePointsView ActiveToolbox { get; private set; }

        /// <summary>
        /// The element host of the WPF control. No field of this class names a WPF type, so the
        /// class also loads where WPF is missing (Mono) and only the view itself cannot be made.
        /// </summary>
        private readonly Control _host;

        public RestorePointsView()
        {
            Dock = DockStyle.Fill;
            _host = new ElementHost { Dock = DockStyle.Fill, Child = new RestorePointsControl() };
            Controls.Add(_host);
            ActiveToolbox = this;
            // While an application is logged in, restore points can be neither made nor restored.
            Enabled = !BehavioralHooks.IsOnline;
            UpdateView();
        }

        public Control Control => this;

        private RestorePointsControl PointsControl => (RestorePointsControl)((ElementHost)_host).Child;

        public bool IsRestoreCreated => PointsControl.IsRestoreCreated;

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public void UpdateView()
        {
            PointsControl.UpdateView();
            PointsControl.UpdateButtons();
        }

        public RestorePointItemView SelectedItem()
        {
            return PointsControl.RestorePointsDataGrid.SelectedItem as RestorePointItemView;
        }

        public void CreateItem(bool isContinueAndSave)
        {
            PointsControl.CreateItem(isContinueAndSave);
        }

        protected override void Dispose(bool disposing)
        {
            if (ActiveToolbox == this)
            {
                ActiveToolbox = null;
            }
            base.Dispose(disposing);
        }
    }
}
