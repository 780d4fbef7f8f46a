/*
 * Editor page that lists the installed J1939 databases through the manager config model and lets
 * the user install, uninstall and pick the default one. Register must run first, since it creates
 * the update handler that Reload, Save and Unregister use to load and store the model. After an
 * install or uninstall, the page refreshes the model's list and its toolbar. It then reloads the
 * open editors of the other J1939 managers so they see the changed database folder.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ManagerPages
{
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/_can_edt_j1939_manager_general.htm")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/j1939_manager_database.htm")]
    public partial class DatabaseEditorPage : EditorPageBase, PELTELOR.ElreVia.DeviceEditor.IEditorPageAppearance
    {
        /// <summary>
        /// Created in Register and null before it, so Reload, Save and Unregister throw if called
        /// earlier.
        /// </summary>
        private PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util.UpdateHandler _updateHandler;
        /// <summary>
        /// One model instance for the page's lifetime; the binding source points at it once
        /// Register has run.
        /// </summary>
        private readonly ManagerConfigModel _configModel = new ManagerConfigModel();
        /// <summary>
        /// Guid of the manager device this page edits, or Guid.Empty when the frame, device or meta
        /// object is missing; it is only used to skip this manager when reloading other editors.
        /// </summary>
        private Guid _managerGuid;

        public DatabaseEditorPage()
        {
            InitializeComponent();
        }

        #region (De)registering from editor.

        internal void Register(PELTELOR.ElreVia.DeviceEditor.IConnectorEditor editor)
        {
            // BeginInit defers binding-source updates until EndInit, so the list box does not bind
            // to a half-loaded model while the handler reloads it, nor its list to a model not yet listed.
            ((System.ComponentModel.ISupportInitialize)_managerConfigBindingSource).BeginInit();
            ((System.ComponentModel.ISupportInitialize)databaseListBindingSource).BeginInit();

            _managerGuid = editor.ConnectorEditorFrame?.GetAssociatedDeviceObject(false)?.MetaObject?.ObjectGuid ??
                           Guid.Empty;

            _updateHandler = new PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util.UpdateHandler(editor, _configModel);

            // The model is loaded before the binding source is pointed at it.
            _updateHandler.Reload();
            var connector = editor.ConnectorEditorFrame?.GetConnector(editor.ConnectorId, false);

            _managerConfigBindingSource.DataSource = _configModel;

            ((System.ComponentModel.ISupportInitialize)_managerConfigBindingSource).EndInit();
            ((System.ComponentModel.ISupportInitialize)databaseListBindingSource).EndInit();
        }

        /// <summary>
        /// Register must have run first, since the handler it disposes is created there.
        /// </summary>
        internal void Unregister()
        {
            _updateHandler.Dispose();
        }

        #endregion

        #region Overriding implementation members of EditorPageBase

        public override string PageName => Strings.DatabasePageName;

        public override byte EditorPageSelectionIdentifier => 0;

        #endregion

        #region Implementing inteface members of IEditorPageAppearance

        public string PageIdentifier => "DatabaseEditorPage";

        #endregion

        #region Implementing interface members of IReloadable

        /// <summary>
        /// Reloads the model, updates the buttons, then selects only the default database;
        /// ClearSelected is needed because the list allows multiple selection, so earlier
        /// selections would otherwise stay beside the default.
        /// </summary>
        public void Reload()
        {
            _updateHandler.Reload();
            RefreshToolbarButtons();

            _databaseListBox.ClearSelected();
            _databaseListBox.SelectedItem = _configModel.DefaultDatabaseNode;
        }

        /// <summary>
        /// Reloads every open editor of every other J1939 manager in the primary project, so their
        /// database lists match the folder after an install or uninstall.
        /// </summary>
        private void ReloadAllOpenedDatabaseEditors()
        {
            foreach (Guid guid in APEnvironment.J1939Singleton.J1939ManagerDeviceBuffer.DeviceGuids)
            {
                //Skip the manager this page belongs to.
                if (guid != _managerGuid)
                {
                    foreach (var editor in APEnvironment.Engine.EditorManager.GetEditors(
                        APEnvironment.Engine.Projects.PrimaryProject.Handle, guid))
                    {
#pragma warning disable 618
                        // Reload is marked obsolete; warning 618 is muted for this call only.
                        editor.Reload();
#pragma warning restore 618
                    }
                }
            }
        }

        #endregion

        #region Implementing interface members of IUpdatable

        /// <summary>
        /// Forwards bCommit unchanged to the update handler.
        /// </summary>
        public void Save(bool bCommit)
        {
            _updateHandler.Save(bCommit);
        }

        #endregion

        /// <summary>
        /// Copies each chosen file into the database folder as a .db file through the DAO factory,
        /// asking before replacing one that exists. Afterwards, the file named by the last
        /// destination is selected and made default.
        /// </summary>
        private void OnInstallClick(object sender, EventArgs e)
        {
            string destination = string.Empty;
            _openFileDialog.FileName = string.Empty;

            if (_openFileDialog.ShowDialog(APEnvironment.FrameForm) == System.Windows.Forms.DialogResult.OK)
            {
                // Only FileName, the first selected file, has its extension checked; the other
                // entries of FileNames are not filtered.
                if (_openFileDialog.FileName.EndsWith(".dbc", StringComparison.InvariantCultureIgnoreCase) ||
                    _openFileDialog.FileName.EndsWith(".db", StringComparison.InvariantCultureIgnoreCase))
                {
                    IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();
                    try
                    {
                        // The task count is the number of selected files, matched by one
                        // TaskProgress call per file.
                        callback.NextTask(Strings.InstallingDatabase, _openFileDialog.FileNames.Length, string.Empty);

                        callback.Abortable = true;
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                        foreach (string dbc in _openFileDialog.FileNames)
                        {
                            if (callback.Aborting)
                                break;

                            callback.TaskProgress(dbc);

                            // Only the base name is kept, so both a.dbc and a.db map to a.db in
                            // the database folder and trigger the overwrite prompt for each other.
                            destination = System.IO.Path.Combine(J1939Helper.GetDatabaseFolder(), System.IO.Path.GetFileNameWithoutExtension(dbc) + ".db");

                            if (Utilities.AuthFile.Exists(destination))
                            {
                                if (APEnvironment.MessageService.Prompt(string.Format(Strings.DatabaseAlreadyInstalled, System.IO.Path.GetFileNameWithoutExtension(dbc)), PromptChoice.YesNo, PromptResult.No, "DatabaseAlreadyInstalled") == PromptResult.Yes)
                                {
                                    // The chosen file already is the installed one; it is kept as it is.
                                    if (string.Equals(System.IO.Path.GetFullPath(dbc), System.IO.Path.GetFullPath(destination), StringComparison.OrdinalIgnoreCase))
                                        continue;
                                    // The old file is deleted before SaveToFile writes the new one
                                    // to the same path.
                                    Utilities.AuthFile.Delete(destination);
                                }
                                else
                                {
                                    // Clearing destination means that if the last file is
                                    // declined, nothing is selected at the end, even if earlier
                                    // files were installed.
                                    destination = string.Empty;
                                    continue;
                                }
                            }

                            try
                            {
                                using (var dbFactory = PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer.DAOFactory.GetDaoFactory(dbc))
                                {
                                    string message;
                                    // On failure SaveToFile returns false with a message; an error
                                    // is shown for that file and the loop goes on to the next one.
                                    if (dbFactory.SaveToFile(destination, out message) == false)
                                    {
                                        APEnvironment.MessageService.Error(string.Format(Strings.DatabaseInstallError, System.IO.Path.GetFileNameWithoutExtension(dbc), message), "DatabaseInstallError");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                APEnvironment.MessageService.Error(ex.Message, ex.Message);
                            }
                            // The list is refreshed after every file, failed or not, so the lookup
                            // at the end can find the new entry.
                            _configModel.RefreshDatabaseList();
                        }
                    }
                    catch (Exception ex)
                    {
                        APEnvironment.MessageService.Error(ex.Message, ex.Message);
                    }
                    finally
                    {
                        // Runs even when an exception leaves the loop: it ends the lengthy
                        // operation, restores the cursor, updates the buttons and reloads the
                        // other managers' editors.
                        callback.Finish();
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Arrow;
                        RefreshToolbarButtons();
                        ReloadAllOpenedDatabaseEditors();
                    }
                }
            }
            if (string.IsNullOrEmpty(destination))
            {
                return;
            }
            // string.Equals is ordinal, so the entry's FilePath must match destination character
            // for character; a failed install leaves no match and the method returns.
            var installedDatabase = _configModel.DatabaseList.FirstOrDefault(node => node.FilePath.Equals(destination));
            if (installedDatabase == null)
            {
                return;
            }
            // The installed database becomes both the selection and the default.
            _databaseListBox.SelectedItem = installedDatabase;
            _configModel.DefaultDatabaseNode = installedDatabase;
        }

        /// <summary>
        /// Deletes the files of all selected databases after one Yes/No prompt; if the default was
        /// among them, the pre-installed database becomes default when it is in the list.
        /// </summary>
        private void OnUninstallClick(object sender, EventArgs e)
        {
            if (_databaseListBox.SelectedItems.Count <= 0)
                return;

            if (APEnvironment.MessageService.Prompt(Strings.UninstallDatabaseMessage, PromptChoice.YesNo, PromptResult.No, "UninstallDatabaseMessage") !=
                PromptResult.Yes)
                return;

            bool isDefaultDatabaseSelected = false;
            foreach (var item in _databaseListBox.SelectedItems)
            {
                var currentDatabaseNode = item as DatabaseNode;
                var databasePath = currentDatabaseNode?.FilePath;
                try
                {
                    Utilities.AuthFile.Delete(databasePath);
                    // The default flag is only noted when the delete didn't throw.
                    if (currentDatabaseNode != null && currentDatabaseNode.IsDefaultDatabase)
                    {
                        isDefaultDatabaseSelected = true;
                    }
                }
                catch
                {
                    // IGNORE, maybe the database is missing.
                }
            }

            if (isDefaultDatabaseSelected)
            {
                // DatabaseNode equality compares FilePath, so a new node built from the
                // pre-installed path finds the listed one.
                var preInstalledDatabaseNode = _configModel.DatabaseList.FirstOrDefault(database => database .Equals(new DatabaseNode(_configModel.PreInstalledDatabase)));
                if (preInstalledDatabaseNode != null)
                {
                    _configModel.DefaultDatabaseNode = preInstalledDatabaseNode;
                }
            }
            _configModel.RefreshDatabaseList();
            RefreshToolbarButtons();
            ReloadAllOpenedDatabaseEditors();
        }

        /// <summary>
        /// With several items selected, SelectedItem is the first of them; the double-click handler
        /// also ends here.
        /// </summary>
        private void SetAsDefaultClick(object sender, EventArgs e)
        {
            if (_databaseListBox.SelectedItem != null)
            {
                _configModel.DefaultDatabaseNode = _databaseListBox.SelectedItem as DatabaseNode;
            }
        }

        /// <summary>
        /// Uninstall is enabled only when something is selected and none of it is the pre-installed
        /// database, and Set as default only for exactly one item; selecting the pre-installed
        /// database plus another one disables Uninstall.
        /// </summary>
        private void RefreshToolbarButtons()
        {
            bool disableUninstallButton = false;
            foreach (var item in _databaseListBox.SelectedItems)
            {
                disableUninstallButton = ((DatabaseNode)item).Equals(new DatabaseNode(_configModel.PreInstalledDatabase));
                if (disableUninstallButton)
                {
                    break;
                }
            }

            _btUninstall.Enabled = !disableUninstallButton && _databaseListBox.SelectedItems.Count > 0;
            _btSetAsDefault.Enabled = _databaseListBox.SelectedItems.Count == 1;
        }

        private void _databaseListBox_DoubleClick(object sender, EventArgs e)
        {
            SetAsDefaultClick(null, EventArgs.Empty);
        }

        /// <summary>
        /// Keeps the button states in step with every selection change.
        /// </summary>
        private void _databaseListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshToolbarButtons();
        }
    }
}
