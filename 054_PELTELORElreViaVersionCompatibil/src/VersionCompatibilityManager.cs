/*
 * Waits until both the libraries and the primary project have finished loading, then decides, from
 * the update flags, whether and how to run the version compatibility dialog. Callers set the flags
 * beforehand through SetVersionSelectionMode or SetVersionUpdateFlags. CheckVersioning reads them
 * and resets them to zero afterwards, and they are also reset when the primary project closes.
 * Zero flags mean an on-load check governed by the stored option. VersionSelectionDone skips the
 * check, the silent flag saves newest versions without showing a window, and other flags show the
 * dialog with the newest versions preselected. While saving, the dialog reports its stages back
 * through RaiseBeginStage and RaiseEndStage.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    [TypeGuid("{D2E1303E-C3E0-443f-B530-274FBF1C7110}")]
    [SystemInterface("PELTELOR.ElreVia.VersionCompatibilityManager.IVersionCompatibilityManager")]
    public class VersionCompatibilityManager : IVersionCompatibilityManager4, ISystemInstanceRequiresInitialization
    {
        private bool _bLibrariesLoaded = false;
        private bool _bProjectLoaded = false;
        private VersionUpdateFlags _flags;

        #region [ISystemInstanceRequiresInitiallization]

        /// <summary>
        /// Subscribes to the library and project events that drive the check; no check can start
        /// before this has run.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.LibraryLoader.AfterLoadingAllLibraries += OnAfterLoadingAllLibraries;
            APEnvironment.ObjectMgr.ProjectClosing += OnProjectClosing;
            APEnvironment.ObjectMgr.ProjectLoadFinished += OnProjectLoadFinished;
            APEnvironment.ObjectMgr.ProjectSaving += OnProjectSaving;
        }

        /// <summary>
        /// Only a save of the primary project updates the current options profile.
        /// </summary>
        private void OnProjectSaving(object sender, ProjectSavingEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;

            if (APEnvironment.Engine.Projects.PrimaryProject.Handle!=e.ProjectHandle)
                return;

            OptionsHelper.UpdateCurrentProfile();
        }

        /// <summary>
        /// Clears both readiness flags and the update flags when the primary project closes, so
        /// settings made for one project do not carry into the next.
        /// </summary>
        private void OnProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;

            if (APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
            {
                _bProjectLoaded = false;
                _bLibrariesLoaded = false;
                _flags = 0;
            }
        }

        /// <summary>
        /// The check runs from whichever of the two events arrives second. Both paths call
        /// CheckVersioning, which clears both flags, so it runs again only after both events fire
        /// anew.
        /// </summary>
        private void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;
            
            if (APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
            {
                _bProjectLoaded = true;
                if (_bLibrariesLoaded && _bProjectLoaded)
                {
                    CheckVersioning(e.ProjectHandle);
                }
            }
        }

        /// <summary>
        /// Unlike the project events, this one is not filtered by project handle; the handle from
        /// the event is passed on as it is.
        /// </summary>
        private void OnAfterLoadingAllLibraries(object sender, LoadLibrariesEventArgs e)
        {
            _bLibrariesLoaded = true;
            if (_bLibrariesLoaded && _bProjectLoaded)
            {
                CheckVersioning(e.ProjectHandle);
            }
        }

        #endregion

        #region [IVersionCompatibilityManager]

        public void CheckVersioning(int nProjectHandle)
        {
            // Readiness flags are cleared first, so no later event starts a second check.
            _bProjectLoaded = false;
            _bLibrariesLoaded = false;
            VersionCompatibilityDialog dlg = null;
            
            try
            {
                // VersionSelectionDone, set by VersionSelectionMode.NewestVersion, skips the check
                // entirely; the finally still resets the flags.
                if ((_flags & VersionUpdateFlags.VersionSelectionDone) > 0)
                    return;

                // With no flags, the dialog runs only when the stored on-load option is on. It is
                // shown only when Initialize kept at least one tab, with its position restored and
                // then stored under STATE_GUID.
                if (_flags == 0)
                {
                    if (OptionsHelper.CheckForAllUpdatesOnLoad)
                    {
                        dlg = new VersionCompatibilityDialog();
                        if (dlg.Initialize(true,this) == true)
                        {
                            DialogHelper.RestoreStateWithPosition(dlg, VersionCompatibilityDialog.STATE_GUID);
                            dlg.ShowDialog(APEnvironment.FrameForm);
                            DialogHelper.StoreState(dlg, VersionCompatibilityDialog.STATE_GUID);
                        }
                    }
                }
                else
                {
                    // for scripting purposes, don't check for new informations at all and use newest places and library versions
                    if ((_flags & VersionUpdateFlags.SilentNewestVersionMode) == VersionUpdateFlags.SilentNewestVersionMode)
                    {
                        // Silent mode: no window is shown. The newest versions are chosen quietly
                        // and saved directly, and failures still reach SaveControls' error
                        // message.
                        dlg = new VersionCompatibilityDialog();
                        if (dlg.Initialize(_flags, this) == true) //returns true if update is required
                        {
                            dlg.InitControls();
                            dlg.SetAllToNewestVersion(true);
                            dlg.SaveControls();
                        }
                    }
                    else
                    {
                        // using VersionSelectionMode requires to define what information shall be updated/verified,
                        // so the already existing infos are taken from the specific device description
                        
                        dlg = new VersionCompatibilityDialog();
                        // Any other flag set, such as AllKnownProviders from VersionDecidedByUser,
                        // shows the dialog with the newest versions preselected for the user to
                        // accept or change.
                        if (dlg.Initialize(_flags, this)) //returns true if update is required
                        {
                            dlg.InitControls();
                            dlg.SetAllToNewestVersion(true);
                            DialogHelper.RestoreStateWithPosition(dlg, VersionCompatibilityDialog.STATE_GUID);
                            dlg.ShowDialog(APEnvironment.FrameForm);
                            DialogHelper.StoreState(dlg, VersionCompatibilityDialog.STATE_GUID);
                        }
                    }
                }
            }
            finally
            {
                // Flags apply to one check only; the next check starts from zero unless they are
                // set again.
                _flags = 0;
            }
        }

        /// <summary>
        /// Maps each mode to the flags for the next check. Each Newest* mode other than
        /// NewestVersion combines one provider bit with SilentNewestVersionMode, and an unknown
        /// mode clears the flags.
        /// </summary>
        public void SetVersionSelectionMode(VersionSelectionMode mode)
        {
            switch (mode)
            {
                case VersionSelectionMode.VersionInfoDefined:
                    _flags = 0;
                    break;
                case VersionSelectionMode.NewestVersion:
                    _flags = VersionUpdateFlags.VersionSelectionDone;
                    break;
                case VersionSelectionMode.VersionDecidedByUser:
                    _flags = VersionUpdateFlags.AllKnownProviders;
                    break;
                case VersionSelectionMode.NewestLMMVersion:
                    _flags = VersionUpdateFlags.LMMVersionSelection | VersionUpdateFlags.SilentNewestVersionMode;
                    break;
                case VersionSelectionMode.NewestDeviceVersion:
                    _flags = VersionUpdateFlags.DeviceVersionSelection | VersionUpdateFlags.SilentNewestVersionMode;
                    break;    
                case VersionSelectionMode.NewestLibManVersion:
                    _flags = VersionUpdateFlags.LibmanVersionSelection | VersionUpdateFlags.SilentNewestVersionMode;
                    break;
                case VersionSelectionMode.NewestVisuVersion:
                    _flags = VersionUpdateFlags.VisuVersionSelection | VersionUpdateFlags.SilentNewestVersionMode;
                    break;
                case VersionSelectionMode.NewestVisuStylesVersion:
                    _flags = VersionUpdateFlags.VisuStylesVersionSelection | VersionUpdateFlags.SilentNewestVersionMode;
                    break;
                default:
                    _flags = 0;
                    break;
            }

        }

        public void SetVersionUpdateFlags(VersionUpdateFlags flags)
        {
            _flags = flags;
        }
        #endregion

        #region [IVersionCompatibilityManager4]

        public event System.EventHandler<UpdateEnvironmentEventArgs> BeginUpdateEnvironmentStage;

        public event System.EventHandler<UpdateEnvironmentEventArgs> EndUpdateEnvironmentStage;

        /// <summary>
        /// Events carry the flags current when raised. Because CheckVersioning resets them only in
        /// its finally, saves made during a check see that check's flags.
        /// </summary>
        internal void RaiseBeginStage(UpdateEnvironmentStage nStage)
        {
            if (BeginUpdateEnvironmentStage != null)
            {
                UpdateEnvironmentEventArgs arg = new UpdateEnvironmentEventArgs(nStage, _flags);
                BeginUpdateEnvironmentStage(this, arg);
            }
        }

        internal void RaiseEndStage(UpdateEnvironmentStage nStage)
        {
            if (EndUpdateEnvironmentStage != null)
            {
                UpdateEnvironmentEventArgs arg = new UpdateEnvironmentEventArgs(nStage, _flags);
                EndUpdateEnvironmentStage(this, arg);
            }
        }
        #endregion
    }
}
