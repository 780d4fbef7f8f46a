using System.Diagnostics.CodeAnalysis;
using ElreVia.Resources.Graphics;
using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.Grid;
using CodeBaseUI.Grid.Navigation;
using CodeBaseUI.Helper;
using CodeBaseUI.Inspector;
using CodeBaseUI.OnlineMode;
using DeviceBinding;
using System.Windows.Forms;
using Iec104.Server.Bindings;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.PropertySystem.Objects;
using PELTELOR.ElreVia.Core.UserAdministration;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PropertyInfrastructure;

namespace Iec104.Server.ModulePages
{
    partial class ClientConnectedMappingControl
    {
        #region Fields (2)

        private System.ComponentModel.IContainer components;

        #region UI Controls (1)

        private CodeBaseUI.Grid.DeviceDataGrid deviceDataGrid;

        #endregion
        #endregion
    }
}
