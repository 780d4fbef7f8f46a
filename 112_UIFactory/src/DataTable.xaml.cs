/*
 * A user control that shows arbitrary row objects in a grid bound to an observable list, with
 * columns added in code. Callers add columns, then add, replace or clear rows. Wheel scrolling is
 * taken over by hand. Double clicks go to one caller-assigned handler, along with the selected row
 * and the header text of the current column.
 */
namespace UIFactory
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for DataTable.xaml
    /// </summary>
    public partial class DataTable : UserControl
    {
        #region Constructors

        public DataTable()
        {
            InitializeComponent();

            // The grid binds to this list once, so rows changed through these methods show up at
            // once through collection notifications.
            this.rows = new ObservableCollection<object>();
            this.DataGrid.ItemsSource = this.rows;
        }

        #endregion

        #region Properties

        public EventHandler<DataTableDoubleClickEventArgs> DataTablePreviewMouseDoubleClick { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// This works only because AddColumnWithLeftAlignment appends the column, so the new column
        /// is the last one. If the style resource is missing, the cast yields null and the cell
        /// style is cleared.
        /// </summary>
        public void AddColumnWithRightAlignmentCu(string headerName, string propertyPath)
        {
            this.AddColumnWithLeftAlignment(headerName, propertyPath);
            this.DataGrid.Columns[this.DataGrid.Columns.Count - 1].CellStyle = this.Resources["MyDataGridCellStyleRight"] as System.Windows.Style;
        }

        public void AddColumnWithLeftAlignment(string headerName, string propertyPath)
        {
            var column = new DataGridTextColumn();
            column.Header = headerName;
            // Each cell reads this property path from its row object.
            column.Binding = new Binding(propertyPath);
            this.DataGrid.Columns.Add(column);
        }

        public void AddRow(object dataItem)
        {
            this.rows.Add(dataItem);
        }

        public void ClearRows()
        {
            this.rows.Clear();
        }

        public void ReplaceRow(object oldRow, object newRow)
        {
            // A null argument or a row not in the list is ignored silently. Setting by index keeps
            // the row's position, and the replacement is then selected.
            if (oldRow != null && newRow != null && this.rows.Contains(oldRow))
            {
                var index = this.rows.IndexOf(oldRow);
                this.rows[index] = newRow;
                this.DataGrid.SelectedItem = newRow;
            }
        }

        public void SetSelectedRow(object row)
        {
            if (row != null && this.rows.Contains(row))
            {
                this.DataGrid.SelectedItem = row;
            }
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var s = (ScrollViewer)sender;
            // Delta is positive when the wheel turns forward, so a Delta of 120 lowers the offset
            // by 120 and scrolls up. Handled stops the default scroll from adding to it.
            s.ScrollToVerticalOffset(s.VerticalOffset - e.Delta);
            e.Handled = true;
        }
        #endregion

        #region Fields

        private ObservableCollection<object> rows;

        #endregion

        private void DataGrid_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // This is a plain delegate property rather than an event, so assigning it replaces any
            // earlier handler.
            if (this.DataTablePreviewMouseDoubleClick != null)
            {
                // CurrentColumn can be null, and a header that is not a string also gives a null
                // column name.
                var arg = new DataTableDoubleClickEventArgs
                {
                    SelectedItem = this.DataGrid.SelectedItem,
                    SelectedItemColumn = this.DataGrid.CurrentColumn?.Header as string,
                };
                this.DataTablePreviewMouseDoubleClick(this, arg);
            }
        }
    }
}
