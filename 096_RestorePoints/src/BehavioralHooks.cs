using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using RestorePoints.Compare;
using RestorePoints.Helper;
using RestorePoints.RestorePoint;
using System.IO;

namespace RestorePoints
{
    /// <summary>The hook object implements the ISystemInstanceRequiresInitialization interface. So the engine calls OnAllSystemInstancesAvailable during initialization only.</summary>
    /// <remarks>Add hooks for event handlers.</remarks>
    [TypeGuid("{CE7C0370-970B-400D-B0D0-22B76EF53C40}")]
    [SystemInterface("RestorePoints.BehavioralHooks")]
    public class BehavioralHooks : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Static so any code can check the connection state without holding the hook instance.
        /// </summary>
        public static bool IsOnline { get; set; }

        /// <summary>
        /// The handlers are attached once and never removed, so they live for the whole session.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            AP.Deps.OnlineMgr.AfterApplicationLogin += OnAfterApplicationLogin;
            AP.Deps.OnlineMgr.AfterApplicationLogout += OnAfterApplicationLogout;

            AP.Deps.ObjectMgr.ProjectClosing += OnProjectClosing;
        }

        private void UpdateView()
        {
            RestorePointsView.ActiveToolbox?.UpdateView();
        }

        private void OnProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            // If the shared temp root is missing, no project folder can exist and the project ID
            // lookup is skipped.
            if (!Directory.Exists(Comparator.GetCompareTempPath()))
            {
                return;
            }

            // Get's intentionally ProjectId (from current open project), for clearing corresponding temporary folder of restorepoint compare, after project closing
            string projectId = RestorePointHelper.GetProjectId();
            // The ID must be read now, while the closing project is still the primary project.
            string compareFolderPath = Comparator.GetCompareFolderPath(projectId);

            if (Directory.Exists(compareFolderPath))
            {
                // Recursive delete removes every extracted comparison file for this project.
                Directory.Delete(compareFolderPath, true);
            }
        }

        /// <summary>
        /// Enabled is set on the view only if it currently exists; IsOnline is always recorded so a
        /// view created later can honour it.
        /// </summary>
        private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            // view not always alive in GC => call update view led to object reference null
            if (RestorePointsView.ActiveToolbox != null)
            {
                RestorePointsView.ActiveToolbox.Enabled = false;
            }

            IsOnline = true;
        }

        private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            if (RestorePointsView.ActiveToolbox != null)
            {
                RestorePointsView.ActiveToolbox.Enabled = true;
                // Refreshes the list after reconnecting, as entries may have changed while the
                // view was disabled.
                UpdateView();
            }

            IsOnline = false;
        }
    }
}
