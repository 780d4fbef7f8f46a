/*
 * Adapts a DeviceDataGrid to the online-control handler contract: the grid itself is the handler's
 * control, and each mode switch goes straight to the grid's own UpdateOnlineMode.
 */
using CodeBaseUI.Grid;
using System.Windows.Forms;

namespace CodeBaseUI.OnlineMode
{
    public class OnlineDeviceDataGridHandler : IOnlineControlHandler
    {
        private readonly DeviceDataGrid _deviceDataGrid;
        public OnlineDeviceDataGridHandler(DeviceDataGrid deviceDataGrid)
        {
            _deviceDataGrid = deviceDataGrid;
        }

        #region IOnlineControlHandler
        public Control Control => _deviceDataGrid;

        public void UpdateOnlineMode(bool isOnline)
        {
            _deviceDataGrid.UpdateOnlineMode(isOnline);
        }
        #endregion

    }
}
