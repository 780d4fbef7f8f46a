/*
 * Lists the restore point archives stored for the primary project in a data grid and runs
 * creating, deleting, restoring and comparing them from its buttons. Loading reads each file in
 * the project's restore point folder, keeps those whose source id matches the current project, and
 * adds them through StorageItem. StorageItem keeps the grid sorted descending on its first column
 * and recomputes the total size. Button enablement is recomputed after selection changes and after
 * additions or deletions. A static index carries the row to reselect into the next load, and is
 * set to -1 after a continue-and-save creation.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using AP = RestorePoints.AP;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using RestorePoints.Compare;
using RestorePoints.Command;

namespace RestorePoints.RestorePoint
{
    /// <summary>
    /// Interaction logic for RestorePointsControl.xaml
    /// </summary>
    public partial class RestorePointsControl : UserControl
    {
        /// <summary>
        /// Passed on to StorageItem during loads; when true, added rows are not selected.
        /// </summary>
        private bool isContinueAndSave = false;
        private ObservableCollection<RestorePointItemView> listRestorePointItem = new ObservableCollection<RestorePointItemView>();
        /// <summary>
        /// Static, so shared by every instance of the control; LoadRestorePoints applies it as the
        /// grid's SelectedIndex, where -1 leaves no row selected.
        /// </summary>
        private static int selectedItemIndex = 0;
        public bool IsRestoreCreated { get; private set; }

        public RestorePointsControl()
        {
            InitializeComponent();
        }

        public void UpdateView()
        {
            RefleshControlView();
        }

        public void UpdateTotalFileSize()
        {
            GetTotalSize();
        }

        public void ClearView()
        {
            ClearControlView();
        }

        public void UpdateButtons()
        {
            UpdateAllButtons();
        }

        public void CreateRestorePoint()
        {
            CreateItem(isContinueAndSave);
        }

        public void GetTotalSize()
        {
            // Sums FileSize over the rows now in the grid, e.g. rows of 1.5 and 2.25 give 3.75,
            // and an empty grid shows 0; the invariant culture keeps the decimal separator
            // independent of the user's locale.
            decimal totalSize = 0;

            ItemCollection itemCollection = RestorePointsDataGrid.Items;
            foreach (RestorePointItemView item in itemCollection)
            {
                totalSize += item.FileSize;
            }

            txtTotalSize.Text = String.Format(System.Globalization.CultureInfo.InvariantCulture, RestorePoints.Resources.Strings.TotalSizeText, totalSize);
        }

        public void CreateItem(bool iscontinueAndSave)
        {
            isContinueAndSave = iscontinueAndSave;
            bool isRestoreCreated;
            // The out flag reports whether a restore point was made; the item is stored only when
            // it was, and IsRestoreCreated exposes the outcome to callers.
            RestorePointItemView item = NewRestorePoint.CreateRestorePointItem(out isRestoreCreated);
            IsRestoreCreated = isRestoreCreated;
            if (isRestoreCreated == true)
            {
                StorageItem(item, iscontinueAndSave);
                if (!iscontinueAndSave)
                {
                    // After StorageItem's sort, index 0 is the top row of the descending order on
                    // the first column.
                    RestorePointsDataGrid.SelectedItem = RestorePointsDataGrid.Items[0];
                }
                else
                {
                    // Makes the next LoadRestorePoints leave the grid with no selection.
                    selectedItemIndex = -1;
                }
            }
        }

        private void LoadRestorePoints(IProject project)
        {
            // With no restore point folder the method returns before clearing, so rows already in
            // the grid stay.
            if (!RestorePoints.Helper.RestorePointHelper.HasRestorePointFolder(project.Path)) 
                return;

            string restorePointFolder = RestorePoints.Helper.RestorePointHelper.GetRestorePointsFolder(project.Path);
            string[] filesFolder = Directory.GetFiles(restorePointFolder);

            // Cleared before refilling so repeated loads don't duplicate rows.
            ClearControlView();

            foreach (string filePath in filesFolder)
            {
                string dateTime;
                string name;
                string p;
                string id;
                // Files it can't parse, or whose id belongs to another project, are skipped.
                bool valid = RestorePoints.Helper.RestorePointHelper.TryGetRestorePointInfo(filePath, out name, out dateTime, out p, out id);
                if(valid && IsSameSourceId(id))
                {
                    using (var stream = AuthFile.OpenRead(filePath))
                    {
                        string version;
                        IEnumerable<IProjectArchiveItem> items;
                        IEnumerable<string> extensions;
                        string projectName;
                        IProjectArchiveService projectArchiveService = AP.Deps.CreateProjectArchiveService();
                        // The archive is read here to get the project name used as the row's
                        // caption.
                        projectArchiveService.LoadArchiveFile(stream, out version, out items, out extensions, out projectName);

                        string caption = projectName;
                        decimal filesize = RestorePoints.Helper.RestorePointHelper.GetFileSize(filePath);
                        string user = RestorePoints.Helper.RestorePointHelper.LoadAditionalInfo(filePath, RestorePointsGuids.UserNameFile.ToString());
                        // A time string the invariant culture can't parse makes Convert.ToDateTime
                        // throw FormatException.
                        DateTime time = Convert.ToDateTime(dateTime, System.Globalization.CultureInfo.InvariantCulture);

                        RestorePointItemView restorePoint = NewRestorePoint.CreateRestorePointItemView(time, name, user, filesize, caption, filePath, id);
                        StorageItem(restorePoint, isContinueAndSave);
                        UpdateButtons();
                        GetTotalSize();
                    }
                }
            }
            // Reapplies the index remembered by OnRestoreClick or CreateItem; at the default 0 the
            // first row is selected.
            RestorePointsDataGrid.SelectedIndex = selectedItemIndex;
        }

        private static bool IsSameSourceId(string sourceId)
        {
            // Reached only after TryGetRestorePointInfo succeeded; letter case is ignored, so ids
            // differing only in case match.
            string projectId = RestorePoints.Helper.RestorePointHelper.GetProjectId();
            return sourceId.Equals(projectId, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Sorts on the first column's SortMemberPath, descending, shows the sort arrow on that
        /// column alone, and Refresh redraws the rows in the new order.
        /// </summary>
        private static void SortDataGrid(System.Windows.Controls.DataGrid dataGrid)
        {
            DataGridColumn firstColumn = dataGrid.Columns[0];

            // Clear current sort descriptions
            dataGrid.Items.SortDescriptions.Clear();

            // Add the new sort description
            System.ComponentModel.ListSortDirection direction = System.ComponentModel.ListSortDirection.Descending;
            string memberPath = firstColumn.SortMemberPath.ToString(System.Globalization.CultureInfo.InvariantCulture);
            dataGrid.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription(memberPath, direction));

            // Apply to each column
            foreach (var column in dataGrid.Columns)
            {
                column.SortDirection = null;
            }
            firstColumn.SortDirection = direction;
            // Refresh items to display sort
            dataGrid.Items.Refresh();
        }

        private void OnSelectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            UpdateButtons();
        }

        private void UpdateUniqueButton(Button button)
        {
            // Restore and compare need exactly one row; zero or several selected rows disable
            // them.
            bool enabled = RestorePointsDataGrid.SelectedItems.Count == 1 && RestorePointsDataGrid.SelectedItem is RestorePointItemView;
            button.IsEnabled = enabled;
        }

        private void UpdateAllButtons()
        {
            UpdateUniqueButton(btnRestore);
            UpdateUniqueButton(btnCompare);
            UpdateDeleteButton();
        }

        private void UpdateDeleteButton()
        {
            // Delete accepts one or many rows, since SelectedItem is set whenever anything is
            // selected.
            bool enabled = RestorePointsDataGrid.SelectedItem is RestorePointItemView;
            btnDelete.IsEnabled = enabled;
        }

        private void StorageItem(RestorePointItemView item, bool iscontinueAndSave)
        {
            listRestorePointItem.Add(item);
            RestorePointsDataGrid.Items.Add(item);
            // Re-sorted after each add so a new row takes its ordered place instead of staying at
            // the end.
            SortDataGrid(RestorePointsDataGrid);
            if (!iscontinueAndSave)
            {
                RestorePointsDataGrid.SelectedItem = item;
            }
            GetTotalSize();
        }

        private void OnCreateClick(object sender, RoutedEventArgs e)
        {
            // The toolbox is disabled while the restore point is created, then re-enabled, and
            // focus goes back to the create button.
            RestorePoints.RestorePoint.RestorePointsView.ActiveToolbox.Enabled = false;
            isContinueAndSave = false;
            CreateItem(isContinueAndSave);
            RestorePoints.RestorePoint.RestorePointsView.ActiveToolbox.Enabled = true;
            btnCreateNew.Focus();
        }

        private void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            // No is the default; answering No leaves files and rows untouched.
            PromptResult result = AP.Deps.Engine.MessageService.Prompt(RestorePoints.Resources.Strings.DeleteRestorePointMessage, PromptChoice.YesNo, PromptResult.No);
            if (result == PromptResult.No)
                return;

            string restorePointFolder;
            bool ret = RestorePoints.Helper.RestorePointHelper.TryGetRestorePointFolder(out restorePointFolder);
            if (ret && (RestorePoints.Helper.RestorePointHelper.HasRestorePointItem(restorePointFolder)))
            {
                // Selected rows are copied first because removing grid rows changes SelectedItems,
                // and changing a collection while enumerating it throws.
                ObservableCollection<RestorePointItemView> restorePointCollec = new ObservableCollection<RestorePointItemView>();

                foreach (RestorePointItemView item in RestorePointsDataGrid.SelectedItems)
                {
                    restorePointCollec.Add(item);
                }

                foreach (RestorePointItemView item in restorePointCollec)
                {
                    string projectLocation = AP.PrimaryProject.Path;
                    // The archive file is deleted only when the primary project has a restore
                    // point folder, but the row is removed either way.
                    if (RestorePoints.Helper.RestorePointHelper.HasRestorePointFolder(projectLocation))
                    {
                        File.Delete(item.Path);
                    }
                    int index = RestorePointsDataGrid.Items.IndexOf(item);
                    RestorePointsDataGrid.Items.RemoveAt(index);
                }
                UpdateAllButtons();
                GetTotalSize();
            }
        }

        private void OnRestoreClick(object sender, RoutedEventArgs e)
        {
            object selectedItem = RestorePointsDataGrid.SelectedItem;
            // Kept in the static field so LoadRestorePoints reselects this position on the next
            // load.
            selectedItemIndex = RestorePointsDataGrid.Items.IndexOf(selectedItem);
            RestoreProject restoreProject = new RestoreProject();
            restoreProject.Restore();
            // The row is reselected only when the restore neither continued with saving nor was
            // cancelled.
            if (restoreProject.IsContinueAndSave == false)
            {
                if (restoreProject.IsCancelRestore == true)
                {
                    return;
                }
                RestorePointsDataGrid.Focus();
                RestorePointsDataGrid.SelectedItem = RestorePointsDataGrid.Items[selectedItemIndex];
            }
        }
        private void OnCompareClick(object sender, RoutedEventArgs e)
        {
            // The item comes from the active toolbox; its archive path and name go to the
            // comparator.
            RestorePointItemView item = RestorePoints.RestorePoint.RestorePointsView.ActiveToolbox.SelectedItem();
            RestorePoints.Compare.Comparator.CompareRestorePoint(item.Path, item.Name);
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                // Sends the Delete key through the same confirm-and-delete path; OnDeleteClick
                // doesn't read the null event args.
                OnDeleteClick(this, null);
            }
        }

        private void RefleshControlView()
        {
            // Without a primary project nothing is loaded and the grid keeps its rows.
            if (AP.PrimaryProject != null)
            {
                LoadRestorePoints(AP.PrimaryProject);
                GetTotalSize();
            }
        }

        private void ClearControlView()
        {
            listRestorePointItem.Clear();
            RestorePointsDataGrid.Items.Clear();
        }
    }
}
