using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CodeBaseUI.Controls;
using DeviceBinding;
using DeviceBinding.Mappings.Verifiers;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace CodeBaseUI.Grid
{
	/// <summary>
	/// Grid that shows the parameters of a device, one row per entry.
	/// </summary>
	/// <remarks>
	/// Each row holds one device binding of the adapter's binding type and each column one binding
	/// property marked with <see cref="VisibleInGridAttribute"/>. The rows live in a table that the
	/// grid shows through a binding source; edits are written to the row's binding at once and
	/// verified, and <see cref="Save"/> hands the bindings back to the adapter.
	/// </remarks>
	public class DeviceDataGrid : DataGridView
	{
		/// <summary>
		/// Height of a row that is not being edited.
		/// </summary>
		public const int CellHeight = 22;

		/// <summary>
		/// Hidden table column that holds the binding of each row.
		/// </summary>
		private const string BindingColumnName = "DeviceDataGrid.DeviceBinding";

		/// <summary>
		/// Tag of the button columns shown beside the properties marked with <see cref="CustomButtonAttribute"/>.
		/// </summary>
		private const string CustomButtonTag = "DeviceDataGrid.CustomButton";

		private static readonly Guid GuidEditCut = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		private static readonly Guid GuidEditCopy = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		private static readonly Guid GuidEditPaste = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
		private static readonly Guid GuidEditDelete = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		private static readonly Guid GuidEditSelectAll = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");

		private readonly DataTable _dataTable = new DataTable();
		private readonly BindingSource _bindingSource = new BindingSource();
		private IDeviceAdapter _deviceAdapter;
		private Type _deviceBindingType;
		private int _projectHandle;
		private Guid _objectGuid;

		/// <summary>
		/// Set while rows are filled from their bindings, so that those writes are not taken as edits.
		/// </summary>
		private bool _isLoading;

		/// <summary>
		/// Raised when the button of a property marked with <see cref="CustomButtonAttribute"/> is
		/// clicked; the event arguments are the clicked cell's <see cref="DataGridViewCellEventArgs"/>.
		/// </summary>
		public event EventHandler CustomButtonClickHandler;

		public DeviceDataGrid()
		{
			this.RowTemplate.Height = CellHeight;
			this.AutoGenerateColumns = false;
			this.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			this._dataTable.Columns.Add(BindingColumnName, typeof(object));
			this._dataTable.TableNewRow += this.OnTableNewRow;
			this._dataTable.ColumnChanged += this.OnColumnChanged;
			this.DataError += this.OnDataError;
			this.CellBeginEdit += this.OnCellBeginEdit;
			this.CellFormatting += this.OnCellFormatting;
		}

		/// <summary>
		/// The device parameters cannot be changed while the device is online, so the grid is then
		/// read-only.
		/// </summary>
		public void UpdateOnlineMode(bool isOnline)
		{
			this.ReadOnly = isOnline;
		}

		/// <summary>
		/// Builds the columns from the adapter's binding type; the rows come with <see cref="Reload"/>.
		/// </summary>
		/// <param name="deviceAdapter">The adapter whose (first) binding type the grid lists.</param>
		/// <param name="projectHandle">The project of the edited object.</param>
		/// <param name="objectGuid">The edited device object.</param>
		/// <param name="isReadOnly">Whether no value may be changed.</param>
		/// <param name="allowAddRows">Whether rows may be added to a list binding.</param>
		/// <param name="allowDeleteRows">Whether rows may be removed from a list binding.</param>
		public void Setup(IDeviceAdapter deviceAdapter, int projectHandle, Guid objectGuid, bool isReadOnly = false, bool allowAddRows = true, bool allowDeleteRows = true)
		{
			this._deviceAdapter = deviceAdapter;
			this._projectHandle = projectHandle;
			this._objectGuid = objectGuid;
			this._deviceBindingType = deviceAdapter.GetDeviceTypes().First();

			// Only a list binding (one entry per index) can grow or shrink; other bindings have
			// their fixed rows.
			bool isList = typeof(IDeviceIndexed).IsAssignableFrom(this._deviceBindingType);
			this.ReadOnly = isReadOnly;
			this.AllowUserToAddRows = allowAddRows && isList && !isReadOnly;
			this.AllowUserToDeleteRows = allowDeleteRows && isList && !isReadOnly;

			foreach (PropertyInfo property in this._deviceBindingType.GetProperties()
				.Where(p => p.IsDefined(typeof(VisibleInGridAttribute), true))
				.OrderBy(p => p.MetadataToken))
			{
				DeviceDataColumn dataColumn = CreateDataColumn(property);
				this._dataTable.Columns.Add(dataColumn);
				this.Columns.Add(CreateGridColumn(property, dataColumn));
				if (property.IsDefined(typeof(CustomButtonAttribute), true))
				{
					this.Columns.Add(new DataGridViewButtonColumn { Name = property.Name + "Button", HeaderText = string.Empty, Text = "...", UseColumnTextForButtonValue = true, Width = 24, ReadOnly = true, Tag = CustomButtonTag });
				}
			}

			this._bindingSource.DataSource = this._dataTable;
			this.DataSource = this._bindingSource;
		}

		/// <summary>
		/// Loads the bindings of the object again, from its editor when one is open, and verifies
		/// every shown value.
		/// </summary>
		public void Reload()
		{
			this.CancelEdit();
			List<IDeviceBinding> deviceBindings = this._deviceAdapter.LoadDevices(this._projectHandle, this._objectGuid, true)
				.Where(b => b.GetType() == this._deviceBindingType)
				.OrderBy(b => (b as IDeviceIndexed)?.Index ?? 0)
				.ToList();

			// Mono's grid hears of the first row of its empty list by the list's position before the row itself, takes its new row for it
			// and adds a row to the list, which Windows does not; so it has no new row while the rows load.
			bool allowUserToAddRows = this.AllowUserToAddRows;
			this.AllowUserToAddRows = false;
			this._isLoading = true;
			try
			{
				this._dataTable.Rows.Clear();
				foreach (IDeviceBinding deviceBinding in deviceBindings)
				{
					DataRow row = this._dataTable.NewRow();
					row[BindingColumnName] = deviceBinding;
					this.FillRow(row, deviceBinding, null);
					this._dataTable.Rows.Add(row);
				}
				this._dataTable.AcceptChanges();
			}
			finally
			{
				this._isLoading = false;
				this.AllowUserToAddRows = allowUserToAddRows;
			}

			if (deviceBindings.Count > 0)
			{
				this.UpdateHeaders(deviceBindings[0]);
			}
			foreach (DataRow row in this._dataTable.Rows)
			{
				foreach (DeviceDataColumn column in this.DeviceColumns)
				{
					this.Verify(row, column);
				}
			}
		}

		/// <summary>
		/// Writes the rows back to the object: the list is saved whole, in the order of the rows.
		/// Nothing is written when no row changed since the last load or save.
		/// </summary>
		public void Save()
		{
			this.EndEdit();
			this._bindingSource.EndEdit();
			if (this._dataTable.GetChanges() == null)
			{
				return;
			}

			List<IDeviceBinding> deviceBindings = this._dataTable.Rows.Cast<DataRow>()
				.Where(r => r.RowState != DataRowState.Deleted)
				.Select(r => (IDeviceBinding)r[BindingColumnName])
				.ToList();
			for (int index = 0; index < deviceBindings.Count; index++)
			{
				if (deviceBindings[index] is IDeviceIndexed deviceIndexed)
				{
					deviceIndexed.Index = index;
				}
			}

			// An emptied list has no binding left to carry its header, so the list is cleaned instead.
			if (deviceBindings.Count == 0 && typeof(IDeviceIndexed).IsAssignableFrom(this._deviceBindingType))
			{
				this._deviceAdapter.CleanParametersList(this._deviceBindingType, AP.Deps.ObjectMgr.GetObjectToRead(this._projectHandle, this._objectGuid));
			}
			else
			{
				this._deviceAdapter.SaveDevices(deviceBindings, SaveMode.Normal, true);
			}
			this._dataTable.AcceptChanges();
		}

		/// <summary>
		/// The binding of the table row at <paramref name="rowIndex"/>, given the list index
		/// <paramref name="index"/>; null for a deleted row. A new binding, holding the row's values,
		/// is made when <paramref name="createNew"/> is set or the row has none; it is bound to
		/// <paramref name="metaObject"/>, or to the grid's object when that is null.
		/// </summary>
		public IDeviceBinding GetDeviceBinding(int rowIndex, int index, bool createNew, IMetaObject metaObject)
		{
			DataRow row = this._dataTable.Rows[rowIndex];
			if (row.RowState == DataRowState.Deleted)
			{
				return null;
			}

			IDeviceBinding deviceBinding = createNew ? null : row[BindingColumnName] as IDeviceBinding;
			if (deviceBinding == null)
			{
				deviceBinding = (IDeviceBinding)Activator.CreateInstance(this._deviceBindingType);
				deviceBinding.SetDeviceBinding(metaObject ?? AP.Deps.ObjectMgr.GetObjectToRead(this._projectHandle, this._objectGuid));
				foreach (DeviceDataColumn column in this.DeviceColumns.Where(c => row[c] != DBNull.Value))
				{
					this.SetPropertyValue(deviceBinding, column, row[column]);
				}
			}
			if (deviceBinding is IDeviceIndexed deviceIndexed)
			{
				deviceIndexed.Index = index;
			}
			return deviceBinding;
		}

		/// <summary>
		/// Puts <paramref name="deviceBinding"/> into the table row at <paramref name="rowIndex"/>,
		/// shows its values and verifies them. A deleted row or a null binding is left as it is.
		/// </summary>
		public void UpdateDeviceBinding(int rowIndex, IDeviceBinding deviceBinding)
		{
			DataRow row = this._dataTable.Rows[rowIndex];
			if (deviceBinding == null || row.RowState == DataRowState.Deleted)
			{
				return;
			}

			this._isLoading = true;
			try
			{
				row[BindingColumnName] = deviceBinding;
				this.FillRow(row, deviceBinding, null);
			}
			finally
			{
				this._isLoading = false;
			}
			foreach (DeviceDataColumn column in this.DeviceColumns)
			{
				this.Verify(row, column);
			}
		}

		/// <summary>
		/// Whether a cell stands at <paramref name="position"/>, the combined position of a message
		/// about a shown property (its list position plus the row's index, and its offset).
		/// </summary>
		public bool CanSelectPosition(long position, int length)
		{
			return this.FindCell(position) != null;
		}

		/// <summary>
		/// Makes the cell at <paramref name="position"/> the current cell.
		/// </summary>
		public void SelectPosition(long position, int length)
		{
			Tuple<DataRow, DeviceDataColumn> cell = this.FindCell(position);
			if (cell == null)
			{
				return;
			}

			DataGridViewRow gridRow = this.Rows.Cast<DataGridViewRow>()
				.FirstOrDefault(r => (r.DataBoundItem as DataRowView)?.Row == cell.Item1);
			if (gridRow != null)
			{
				this.ClearSelection();
				this.CurrentCell = gridRow.Cells[cell.Item2.ColumnName];
				this.Focus();
			}
		}

		/// <summary>
		/// Copy and select all work on any grid; cut, paste and delete only where values may change.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == GuidEditCopy)
			{
				return this.GetCellCount(DataGridViewElementStates.Selected) > 0;
			}
			if (commandGuid == GuidEditSelectAll)
			{
				return this.RowCount > 0;
			}
			if (this.ReadOnly)
			{
				return false;
			}
			if (commandGuid == GuidEditCut || commandGuid == GuidEditDelete)
			{
				return this.GetCellCount(DataGridViewElementStates.Selected) > 0;
			}
			if (commandGuid == GuidEditPaste)
			{
				return this.CurrentCell != null && Clipboard.ContainsText();
			}
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == GuidEditSelectAll)
			{
				this.SelectAll();
			}
			else if (commandGuid == GuidEditCopy || commandGuid == GuidEditCut)
			{
				DataObject content = this.GetClipboardContent();
				if (content != null)
				{
					Clipboard.SetDataObject(content);
				}
				if (commandGuid == GuidEditCut)
				{
					this.ClearSelectedCells();
				}
			}
			else if (commandGuid == GuidEditPaste)
			{
				this.Paste(Clipboard.GetText());
			}
			else if (commandGuid == GuidEditDelete)
			{
				// Whole selected rows are removed from a list; otherwise the selected texts are cleared.
				List<DataGridViewRow> rows = this.SelectedRows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).ToList();
				if (this.AllowUserToDeleteRows && rows.Count > 0)
				{
					rows.ForEach(r => ((DataRowView)r.DataBoundItem).Row.Delete());
				}
				else
				{
					this.ClearSelectedCells();
				}
			}
		}

		private IEnumerable<DeviceDataColumn> DeviceColumns
		{
			get { return this._dataTable.Columns.OfType<DeviceDataColumn>(); }
		}

		private static DeviceDataColumn CreateDataColumn(PropertyInfo property)
		{
			PositionIdAttribute positionId = property.GetCustomAttributes(typeof(PositionIdAttribute), true).OfType<PositionIdAttribute>().FirstOrDefault();
			MaximumElementsAttribute maximumElements = property.GetCustomAttributes(typeof(MaximumElementsAttribute), true).OfType<MaximumElementsAttribute>().FirstOrDefault();
			DisplayNameAttribute displayName = property.GetCustomAttributes(typeof(DisplayNameAttribute), true).OfType<DisplayNameAttribute>().FirstOrDefault();
			Type propertyType = property.PropertyType;
			bool isTyped = (propertyType.IsValueType || propertyType == typeof(string)) && !property.IsDefined(typeof(MappingVariableNameVerifierAttribute), true);
			return new DeviceDataColumn
			{
				ColumnName = property.Name,
				DataType = isTyped ? propertyType : typeof(string),
				PropertyType = propertyType,
				HeaderText = displayName?.DisplayName ?? property.Name,
				// A message omits a missing offset as 0, so the cell's position does too.
				PositionId = positionId == null ? -1 : PositionHelper.CombinePosition(positionId.Position, positionId.Offset ?? 0),
				MaximumElements = maximumElements?.MaximumElements ?? 0,
			};
		}

		private static DataGridViewColumn CreateGridColumn(PropertyInfo property, DeviceDataColumn dataColumn)
		{
			DataGridViewColumn column;
			if (property.IsDefined(typeof(MappingVariableNameVerifierAttribute), true))
			{
				column = new DataGridViewSingleLineMappingVariableColumn();
			}
			else if (IsTextList(property.PropertyType))
			{
				column = new DataGridViewMultilineTextBoxColumn { MaxLines = dataColumn.MaximumElements > 0 ? dataColumn.MaximumElements : int.MaxValue };
			}
			else if (property.PropertyType == typeof(bool))
			{
				column = new DataGridViewCheckBoxColumn();
			}
			else if (property.PropertyType.IsEnum)
			{
				column = new DataGridViewComboBoxColumn
				{
					DataSource = Enum.GetValues(property.PropertyType).Cast<object>()
						.Select(v => new KeyValuePair<object, string>(v, DescriptionLocalizedAttribute.GetDescription(v))).ToList(),
					ValueMember = "Key",
					DisplayMember = "Value",
					ValueType = property.PropertyType,
				};
			}
			else
			{
				column = new DataGridViewTextBoxColumn();
			}

			column.Name = property.Name;
			column.DataPropertyName = property.Name;
			column.HeaderText = dataColumn.HeaderText;
			column.ReadOnly = property.GetSetMethod() == null;
			// The row order is the order of the list, so it is not sorted.
			column.SortMode = DataGridViewColumnSortMode.NotSortable;
			return column;
		}

		private static bool IsTextList(Type type)
		{
			return type != typeof(string) && typeof(IEnumerable<string>).IsAssignableFrom(type);
		}

		/// <summary>
		/// Headers without a display name of their own take the parameter's name from the device
		/// description.
		/// </summary>
		private void UpdateHeaders(IDeviceBinding deviceBinding)
		{
			foreach (DeviceDataColumn column in this.DeviceColumns)
			{
				if (column.HeaderText == column.ColumnName)
				{
					IPropertyDescription description = this._deviceAdapter.GetPropertyDescription(deviceBinding, column.ColumnName);
					column.ParameterId = description?.ParameterId;
					if (!string.IsNullOrEmpty(description?.VisibleName))
					{
						column.HeaderText = description.VisibleName;
						this.Columns[column.ColumnName].HeaderText = description.VisibleName;
					}
				}
			}
		}

		/// <summary>
		/// Copies the binding's values into the row, all but <paramref name="skippedColumn"/>.
		/// </summary>
		private void FillRow(DataRow row, IDeviceBinding deviceBinding, DataColumn skippedColumn)
		{
			foreach (DeviceDataColumn column in this.DeviceColumns.Where(c => c != skippedColumn))
			{
				object value = this._deviceBindingType.GetProperty(column.ColumnName).GetValue(deviceBinding, null);
				if (value is IEnumerable<string> lines && !(value is string))
				{
					value = string.Join(Environment.NewLine, lines);
				}
				else if (value != null && column.DataType == typeof(string))
				{
					value = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
				}
				row[column] = value ?? DBNull.Value;
			}
		}

		private void SetPropertyValue(IDeviceBinding deviceBinding, DeviceDataColumn column, object value)
		{
			PropertyInfo property = this._deviceBindingType.GetProperty(column.ColumnName);
			if (value == DBNull.Value)
			{
				value = null;
			}
			if (IsTextList(column.PropertyType))
			{
				value = ((string)value ?? string.Empty).Split(new[] { Environment.NewLine, "\n" }, StringSplitOptions.None)
					.Where(line => line.Length > 0).ToArray();
			}
			else if (value == null && column.PropertyType.IsValueType)
			{
				return;
			}
			property.SetValue(deviceBinding, value, null);
		}

		/// <summary>
		/// Shows the verifier's message about the value in the row's cell of <paramref name="column"/>.
		/// </summary>
		private void Verify(DataRow row, DeviceDataColumn column)
		{
			var message = this._deviceAdapter.Verifier((IDeviceBinding)row[BindingColumnName], column.ColumnName);
			row.SetColumnError(column, message?.Text ?? string.Empty);
		}

		private Tuple<DataRow, DeviceDataColumn> FindCell(long position)
		{
			foreach (DataRow row in this._dataTable.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted))
			{
				int index = (row[BindingColumnName] as IDeviceIndexed)?.Index ?? 0;
				foreach (DeviceDataColumn column in this.DeviceColumns.Where(c => c.PositionId >= 0))
				{
					PositionHelper.SplitPosition(column.PositionId, out long columnPosition, out short offset);
					if (PositionHelper.CombinePosition(columnPosition + index, offset) == position)
					{
						return Tuple.Create(row, column);
					}
				}
			}
			return null;
		}

		private void ClearSelectedCells()
		{
			foreach (DataGridViewCell cell in this.SelectedCells)
			{
				if (!cell.ReadOnly && !cell.OwningRow.IsNewRow && cell.ValueType == typeof(string))
				{
					cell.Value = string.Empty;
				}
			}
		}

		/// <summary>
		/// Pastes tab-separated lines from the current cell on, adding rows to a list that grows.
		/// Texts that don't fit a column's type are left out.
		/// </summary>
		private void Paste(string text)
		{
			if (this.CurrentCell == null || string.IsNullOrEmpty(text))
			{
				return;
			}

			this.EndEdit();
			int firstRow = this.CurrentCell.RowIndex;
			List<DataGridViewColumn> columns = this.Columns.Cast<DataGridViewColumn>()
				.Where(c => c.Visible && c.DataPropertyName.Length > 0 && c.DisplayIndex >= this.CurrentCell.OwningColumn.DisplayIndex)
				.OrderBy(c => c.DisplayIndex).ToList();
			string[] lines = text.TrimEnd('\r', '\n').Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
			for (int i = 0; i < lines.Length; i++)
			{
				if (firstRow + i >= this._bindingSource.Count)
				{
					if (!this.AllowUserToAddRows)
					{
						break;
					}
					this._dataTable.Rows.Add(this._dataTable.NewRow());
				}

				DataRow row = ((DataRowView)this._bindingSource[firstRow + i]).Row;
				string[] texts = lines[i].Split('\t');
				for (int j = 0; j < texts.Length && j < columns.Count; j++)
				{
					DataColumn column = this._dataTable.Columns[columns[j].DataPropertyName];
					TypeConverter converter = TypeDescriptor.GetConverter(column.DataType);
					if (!columns[j].ReadOnly && converter.IsValid(texts[j]))
					{
						row[column] = converter.ConvertFromInvariantString(texts[j]);
					}
				}
			}
		}

		/// <summary>
		/// Gives each new row (added by the user) a new binding of the object, with its default values.
		/// </summary>
		private void OnTableNewRow(object sender, DataTableNewRowEventArgs e)
		{
			if (this._isLoading)
			{
				return;
			}

			IDeviceBinding deviceBinding = (IDeviceBinding)Activator.CreateInstance(this._deviceBindingType);
			deviceBinding.SetDeviceBinding(AP.Deps.ObjectMgr.GetObjectToRead(this._projectHandle, this._objectGuid));
			this._isLoading = true;
			try
			{
				e.Row[BindingColumnName] = deviceBinding;
				this.FillRow(e.Row, deviceBinding, null);
			}
			finally
			{
				this._isLoading = false;
			}
		}

		/// <summary>
		/// Writes an edited value to the row's binding, shows what the binding derives from it in the
		/// other cells, and verifies it.
		/// </summary>
		private void OnColumnChanged(object sender, DataColumnChangeEventArgs e)
		{
			DeviceDataColumn column = e.Column as DeviceDataColumn;
			if (this._isLoading || column == null)
			{
				return;
			}

			IDeviceBinding deviceBinding = (IDeviceBinding)e.Row[BindingColumnName];
			this.SetPropertyValue(deviceBinding, column, e.ProposedValue);
			this._isLoading = true;
			try
			{
				this.FillRow(e.Row, deviceBinding, column);
			}
			finally
			{
				this._isLoading = false;
			}
			this.Verify(e.Row, column);
		}

		/// <summary>
		/// A text that doesn't fit the column's type stays in the editor, with the reason as the
		/// cell's error.
		/// </summary>
		private void OnDataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			e.ThrowException = false;
			this.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = e.Exception?.Message;
		}

		protected override void OnCellClick(DataGridViewCellEventArgs e)
		{
			base.OnCellClick(e);
			if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && CustomButtonTag.Equals(this.Columns[e.ColumnIndex].Tag))
			{
				this.CustomButtonClickHandler?.Invoke(this, e);
			}
		}

		private void OnCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			IDeviceBinding deviceBinding = this.GetRowBinding(e.RowIndex);
			PropertyInfo property = this._deviceBindingType?.GetProperty(this.Columns[e.ColumnIndex].DataPropertyName);
			if (deviceBinding != null && property != null)
			{
				// A binding may make a value read-only, or hide it, for some entries only.
				e.Cancel = property.GetCustomAttributes(true).OfType<IReadOnlyPropertyAttribute>().Any(a => a.IsReadOnly(deviceBinding))
					|| property.GetCustomAttributes(true).OfType<IObfuscatedPropertyAttribute>().Any(a => a.IsObfuscated(deviceBinding));
			}
			this.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = string.Empty;
		}

		private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			IDeviceBinding deviceBinding = this.GetRowBinding(e.RowIndex);
			PropertyInfo property = this._deviceBindingType?.GetProperty(this.Columns[e.ColumnIndex].DataPropertyName);
			if (deviceBinding != null && property != null && e.Value != null && e.Value != DBNull.Value
				&& property.GetCustomAttributes(true).OfType<IObfuscatedPropertyAttribute>().Any(a => a.IsObfuscated(deviceBinding)))
			{
				e.Value = new string('*', Convert.ToString(e.Value, System.Globalization.CultureInfo.InvariantCulture).Length);
				e.FormattingApplied = true;
			}
		}

		private IDeviceBinding GetRowBinding(int rowIndex)
		{
			if (rowIndex < 0 || rowIndex >= this.Rows.Count)
			{
				return null;
			}
			return (this.Rows[rowIndex].DataBoundItem as DataRowView)?.Row[BindingColumnName] as IDeviceBinding;
		}
	}
}
