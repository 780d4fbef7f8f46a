using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;

namespace UIFactory.Modbus
{
    /// <summary>
    /// A page that lists parameters of a Modbus master, one row each, in a data table; a
    /// double-click on a row asks the editor to edit that parameter. The page names the columns
    /// and makes the rows.
    /// </summary>
    public abstract class ModbusPage<TItem> where TItem : class
    {
        private readonly List<TItem> items = new List<TItem>();

        private Control control;

        private object table;

        public event EventHandler EditChannel;

        public IList<TItem> Items => this.items;

        /// <summary>
        /// The data table is made on first use, inside a host for Windows Forms.
        /// </summary>
        public Control Control => this.control ?? (this.control = this.CreateControl());

        /// <summary>
        /// The columns in order: header, the row's property shown, and whether it is right-aligned.
        /// </summary>
        protected abstract IEnumerable<(string Header, string Property, bool AlignRight)> Columns { get; }

        /// <summary>
        /// Rows are numbered from 1 in the order given.
        /// </summary>
        public void SetChannels(IEnumerable<IParameter> channels)
        {
            this.items.Clear();
            foreach (IParameter channel in channels)
            {
                this.items.Add(this.CreateItem(channel as IParameter21, this.items.Count + 1));
            }

            if (this.table != null)
            {
                this.FillTable();
            }
        }

        /// <summary>
        /// The row of the channel with the same id is replaced, keeping its line; a channel not
        /// shown is ignored.
        /// </summary>
        public void UpdateChannel(IParameter channel)
        {
            int index = this.items.FindIndex(item => this.ParamId(item) == channel.Id);
            if (index < 0)
            {
                return;
            }

            TItem oldItem = this.items[index];
            this.items[index] = this.CreateItem(channel as IParameter21, index + 1);
            if (this.table != null)
            {
                this.ReplaceRow(oldItem, this.items[index]);
            }
        }

        protected abstract TItem CreateItem(IParameter21 channel, int line);

        protected abstract long ParamId(TItem item);

        private Control CreateControl()
        {
            var dataTable = new DataTable();
            foreach (var column in this.Columns)
            {
                if (column.AlignRight)
                {
                    dataTable.AddColumnWithRightAlignmentCu(column.Header, column.Property);
                }
                else
                {
                    dataTable.AddColumnWithLeftAlignment(column.Header, column.Property);
                }
            }
            dataTable.DataTablePreviewMouseDoubleClick = this.OnDoubleClick;
            this.table = dataTable;
            this.FillTable();
            return new System.Windows.Forms.Integration.ElementHost { Child = dataTable, Dock = DockStyle.Fill };
        }

        private void FillTable()
        {
            var dataTable = (DataTable)this.table;
            dataTable.ClearRows();
            foreach (TItem item in this.items)
            {
                dataTable.AddRow(item);
            }
        }

        /// <summary>
        /// Kept apart so that the data table's types are loaded only once the table exists.
        /// </summary>
        private void ReplaceRow(TItem oldItem, TItem newItem)
        {
            ((DataTable)this.table).ReplaceRow(oldItem, newItem);
        }

        protected void OnDoubleClick(object sender, DataTableDoubleClickEventArgs e)
        {
            if (e.SelectedItem is TItem item && this.ParamId(item) != 0)
            {
                this.EditChannel?.Invoke(this, new ModbusChannelEditEventArgs { ParameterId = this.ParamId(item) });
            }
        }
    }
}
