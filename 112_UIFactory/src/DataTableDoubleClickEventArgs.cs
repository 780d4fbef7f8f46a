/*
 * Carries the selected row and its column header from a DataTable double click.
 */
namespace UIFactory
{
    using System;

    public class DataTableDoubleClickEventArgs : EventArgs
    {
        public string SelectedItemColumn { get; set; }

        public object SelectedItem { get; set; }
    }
}
