using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;
using UIFactory.Resources;

namespace UIFactory.Modbus
{
    /// <summary>
    /// The page that lists the channels of a Modbus master, one row each, in a data table; a
    /// double-click on a row asks the editor to edit that channel.
    /// </summary>
    public class ModbusChannelPage : IModbusChannelPage
    {
        private readonly List<ModbusChannelItem> items = new List<ModbusChannelItem>();

        private Control control;

        private object table;

        public event EventHandler EditChannel;

        public IList<ModbusChannelItem> Items => this.items;

        /// <summary>
        /// The data table is made on first use, inside a host for Windows Forms.
        /// </summary>
        public Control Control => this.control ?? (this.control = this.CreateControl());

        /// <summary>
        /// Rows are numbered from 1 in the order given.
        /// </summary>
        public void SetChannels(IEnumerable<IParameter> channels)
        {
            this.items.Clear();
            foreach (IParameter channel in channels)
            {
                this.items.Add(new ModbusChannelItem(channel as IParameter21, this.items.Count + 1));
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
            int index = this.items.FindIndex(item => item.ParamId == channel.Id);
            if (index < 0)
            {
                return;
            }

            ModbusChannelItem oldItem = this.items[index];
            this.items[index] = new ModbusChannelItem(channel as IParameter21, index + 1);
            if (this.table != null)
            {
                this.ReplaceRow(oldItem, this.items[index]);
            }
        }

        private Control CreateControl()
        {
            var dataTable = new DataTable();
            dataTable.AddColumnWithLeftAlignment(string.Empty, "Line");
            dataTable.AddColumnWithLeftAlignment(Strings.ModbusPage_Name, "Name");
            dataTable.AddColumnWithLeftAlignment(Strings.ModbusPage_AccessType, "AccessType");
            dataTable.AddColumnWithLeftAlignment(Strings.ModbusPage_Trigger, "Trigger");
            dataTable.AddColumnWithRightAlignmentCu(Strings.ModbusPage_ReadOffset, "ReadOffset");
            dataTable.AddColumnWithRightAlignmentCu(Strings.ModbusPage_Length, "ReadLength");
            dataTable.AddColumnWithLeftAlignment(Strings.ModbusPage_ErrorHandling, "ErrorHandling");
            dataTable.AddColumnWithRightAlignmentCu(Strings.ModbusPage_WriteOffset, "WriteOffset");
            dataTable.AddColumnWithRightAlignmentCu(Strings.ModbusPage_Length, "WriteLength");
            dataTable.AddColumnWithLeftAlignment(Strings.ModbusPage_Comment, "Comment");
            dataTable.DataTablePreviewMouseDoubleClick = this.OnDoubleClick;
            this.table = dataTable;
            this.FillTable();
            return new System.Windows.Forms.Integration.ElementHost { Child = dataTable, Dock = DockStyle.Fill };
        }

        private void FillTable()
        {
            var dataTable = (DataTable)this.table;
            dataTable.ClearRows();
            foreach (ModbusChannelItem item in this.items)
            {
                dataTable.AddRow(item);
            }
        }

        /// <summary>
        /// Kept apart so that the data table's types are loaded only once the table exists.
        /// </summary>
        private void ReplaceRow(ModbusChannelItem oldItem, ModbusChannelItem newItem)
        {
            ((DataTable)this.table).ReplaceRow(oldItem, newItem);
        }

        private void OnDoubleClick(object sender, DataTableDoubleClickEventArgs e)
        {
            if (e.SelectedItem is ModbusChannelItem item && item.ParamId != 0)
            {
                this.EditChannel?.Invoke(this, new ModbusChannelEditEventArgs { ParameterId = item.ParamId });
            }
        }
    }
}
