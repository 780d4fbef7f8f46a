/*
 * Collects HART device rows in a grid and returns them as HartParameters once the Generate button
 * closes the dialog with OK. The constructor hides the two PROFIBUS columns unless the I/O type is
 * PROFIBUS. Each edited numeric cell is checked when its edit ends. Ctrl+V pastes tab-separated
 * clipboard lines into the visible columns, starting at the current row and adding rows first so
 * the paste fits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Evsatro.Forms;
using Evsatro.Forms.Grids;

namespace HartWizard
{
	/// <summary>
	/// The HART wizard configuration form.
	/// </summary>
	public partial class HartWizardConfigurationPageForm : Form
	{
		/// <summary>
		/// These indexes must match the column order the designer adds to the grid: device tag,
		/// master slot, PROFIBUS address, slot, channel.
		/// </summary>
		private const int HartDeviceColumnIndex = 0;
		private const int MasterSlotColumnIndex = 1;
		private const int ProfibusAddressColumnIndex = 2;
		private const int SlotColumnIndex = 3;
		private const int ChannelColumnIndex = 4;
		private const int MaxSlot = 24;
		private const int MaxChannel = 8;
		private const int MaxProfibusAddress = 126;
		private const int MaxProfibusMasterSlot = MaxSlot - 1;
		/// <summary>
		/// Exclusive upper bounds for the numeric columns; the device column has no entry, so
		/// lookups must skip it.
		/// </summary>
		private static readonly Dictionary<int, int> MaxValues = new Dictionary<int, int>()
		{
			{ MasterSlotColumnIndex, MaxProfibusMasterSlot },
			{ ProfibusAddressColumnIndex, MaxProfibusAddress },
			{ SlotColumnIndex, MaxSlot },
			{ ChannelColumnIndex, MaxChannel }
		};

		/// <summary>
		/// Initializes a new instance of the <see cref="HartWizardConfigurationPageForm"/> class.
		/// </summary>
		public HartWizardConfigurationPageForm(IoType ioType)
		{
			InitializeComponent();
			if (ioType != IoType.PROFIBUS)
			{
				dataGridView.Columns[MasterSlotColumnIndex].Visible = false;
				dataGridView.Columns[ProfibusAddressColumnIndex].Visible = false;
			}
		}
		
		/// <summary>
		/// Gets the HartParameters user inputted by the user.
		/// </summary>
		/// <returns>An enumerable of the HartParameters.</returns>
		public IEnumerable<HartParameters> GetHartParameters()
		{
			// With a single row in the grid, the loop below yields nothing, so the caller gets one
			// HartParameters with default values instead of an empty sequence.
			if (dataGridView.RowCount == 1)
			{
				yield return new HartParameters();
			}

			foreach (DataGridViewRow row in dataGridView.Rows)
			{
				var hartParameters = new HartParameters()
				{
					Index = row.Index,
					HartDevice = GetCellValue(row, HartDeviceColumnIndex),
					MasterSlot = GetCellValue(row, MasterSlotColumnIndex),
					ProfibusAddress = GetCellValue(row, ProfibusAddressColumnIndex),
					Slot = GetCellValue(row, SlotColumnIndex),
					Channel = GetCellValue(row, ChannelColumnIndex),
				};
				if (row.Index < (dataGridView.RowCount - 1)) // Exclude the 'new row' line that's just for user data entry
				{
					yield return hartParameters;
				}
			}
		}

		private string GetCellValue(DataGridViewRow row, int columnIndex)
		{
			// Empty cells and cells in hidden columns read as an empty string rather than null.
			return (row.Cells[columnIndex].Value ?? string.Empty).ToString();
		}

		private void ButtonGenerate_Click(object sender, EventArgs e)
		{
			// Setting OK here tells the caller to populate the POU; any other way of closing the
			// form leaves a different result.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void DataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			var dataGridView = sender as ImprovedDataGridView;
			if (dataGridView is null)
			{
				return;
			}

			var cell = dataGridView.CurrentCell;
			// Returning for the device column keeps the MaxValues lookup below from failing on a
			// missing key.
			if (cell is null || cell.ColumnIndex == HartDeviceColumnIndex)
			{
				return;
			}

			var value = cell.Value?.ToString();
			if (!string.IsNullOrWhiteSpace(value))
			{
				// NumberStyles.None accepts digits only, so "-1" or " 5" fail; Channel keeps "7"
				// but "8" becomes "0", because the bound is exclusive.
				var hasNumeric = int.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out var number);
				if (hasNumeric && number < MaxValues[cell.ColumnIndex])
				{
					return;
				}
			}

			cell.Value = "0";
		}

		private void DataGridView_KeyUp(object sender, KeyEventArgs e)
		{
			if (!e.Control || e.KeyCode != Keys.V || !(sender is ImprovedDataGridView))
			{
				return;
			}

			var lines = Clipboard.GetText().Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
			// With no current row, the paste starts at row 0.
			var indexToPaste = dataGridView.CurrentRow?.Index ?? 0;
			CreateRequiredLines(lines, indexToPaste);
			ExecutePaste(lines, indexToPaste);
		}

		private void CreateRequiredLines(string[] lines, int indexToPaste)
		{
			// For example, 3 clipboard lines pasted at row 5 need 8 rows; blank lines count here
			// even though the paste skips them.
			var temp = lines.Length + indexToPaste;
			if (temp > dataGridView.RowCount)
			{
				dataGridView.RowCount = temp;
			}
		}

		private List<int> GetVisibleColumnsIndexes()
		{
			var visibleColumns = new List<int>();
			for (int i = 0; i < dataGridView.ColumnCount; i++)
			{
				if (dataGridView.Columns[i].Visible)
				{
					visibleColumns.Add(i);
				}
			}

			return visibleColumns;
		}

		private void ExecutePaste(string[] lines, int indexToPaste)
		{
			var visibleColumns = GetVisibleColumnsIndexes();
			foreach (string line in lines)
			{
				if (string.IsNullOrWhiteSpace(line))
				{
					continue;
				}

				int cellIndex = 0;
				// Values fill visible columns in order, so without PROFIBUS the second value lands
				// in the slot column; extra values are dropped.
				foreach (string value in line.Split('\t'))
				{
					if (cellIndex > (visibleColumns.Count - 1))
					{
						break;
					}

					int tableIndex = visibleColumns[cellIndex];
					dataGridView.Rows[indexToPaste].Cells[tableIndex].Value = value;
					cellIndex++;
				}
				indexToPaste++;
			}
		}
	}
}
