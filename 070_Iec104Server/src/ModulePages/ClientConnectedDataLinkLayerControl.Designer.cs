using System.Diagnostics.CodeAnalysis;
using CodeBaseUI.Helper;
using CodeBaseUI.Loader;
using DeviceBinding;
using Iec104.Server.Bindings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;

namespace Iec104.Server.ModulePages
{
    partial class ClientConnectedDataLinkLayerControl
    {
        #region Fields (11)

        private System.ComponentModel.IContainer components;

        #region UI Controls (16)

        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.GroupBox linkLayerGB;
        private System.Windows.Forms.TableLayoutPanel linkLayerGBLayout;
        private System.Windows.Forms.Label portNumberLabel;
        private System.Windows.Forms.Label ipAddressLabel;
        private System.Windows.Forms.Label commonAddressASDULabel;
        private UtilityUI.Controls.NumericUpDownExtended portNumberControl;
        private iptb.IPTextBox ipAddressControl;
        private UtilityUI.Controls.NumericUpDownExtended commonAddressASDUControl;
        private System.Windows.Forms.Label timeOutSendAPDULabel;
        private System.Windows.Forms.Label timeOutAcknowledgeLabel;
        private System.Windows.Forms.Label timeOutSendTestFrameLabel;
        private UtilityUI.Controls.NumericUpDownExtended timeOutSendAPDUControl;
        private UtilityUI.Controls.NumericUpDownExtended timeOutAcknowledgeControl;
        private UtilityUI.Controls.NumericUpDownExtended timeOutSendTestFrameControl;
        private System.Windows.Forms.Label maximumDifferenceLabel;
        private System.Windows.Forms.Label latestAcknowledgeLabel;
        private UtilityUI.Controls.NumericUpDownExtended maximumDifferenceControl;
        private UtilityUI.Controls.NumericUpDownExtended latestAcknowledgeControl;
        private System.Windows.Forms.ErrorProvider errorProvider;
        #endregion
        #endregion
    }
}
