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
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.PropertySystem.Objects;
using _3S.ElreVia.Core.UserAdministration;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.PropertyInfrastructure;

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
