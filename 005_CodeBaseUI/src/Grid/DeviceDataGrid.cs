using System.Windows.Forms;

namespace CodeBaseUI.Grid
{
	/// <summary>
	/// Grid that shows the parameters of a device, one row per entry.
	/// </summary>
	public class DeviceDataGrid : DataGridView
	{
		/// <summary>
		/// Height of a row that is not being edited.
		/// </summary>
		public const int CellHeight = 22;

		public DeviceDataGrid()
		{
			this.RowTemplate.Height = CellHeight;
		}

		/// <summary>
		/// The device parameters cannot be changed while the device is online, so the grid is then
		/// read-only.
		/// </summary>
		public void UpdateOnlineMode(bool isOnline)
		{
			this.ReadOnly = isOnline;
		}
	}
}
