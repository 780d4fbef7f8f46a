/*
 * Defines the three-column tree-table model of the topology editor, together with its station and
 * port rows, a colouring renderer and the peer editor. Station rows show the device and its
 * decoded station name. Port rows show their port, neighbour station and neighbour port, and they
 * hold validation results that drive text colour and tooltips. Editing a neighbour cell opens a
 * TopologyPopupControl through PeerStationPortEditor, whose AcceptEdit returns the picked peer
 * node. SetValue on the port node then passes that node's station and port to
 * TopologyConfigController.UpdatePeerPort.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.Topology;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
  class TopologyConfigModel : DefaultTreeTableModel
  {
    internal TopologyConfigModel()
    {
      // The column order fixes the indexes the nodes switch on: 0 is the port, 1 the neighbour
      // station and 2 the neighbour port. Only the last two use the peer editor and the validation
      // renderer.
      this.AddColumn(TopoRes.ColumnPort, HorizontalAlignment.Left, new IconLabelTreeTableViewRenderer(false), TextBoxTreeTableViewEditor.TextBox, false);
      this.AddColumn(TopoRes.ColumnNeighbour, HorizontalAlignment.Left, TopoValidationTreeTableViewRenderer.NormalString, new PeerStationPortEditor(), true);
      this.AddColumn(TopoRes.ColumnNeighbourPort, HorizontalAlignment.Left, TopoValidationTreeTableViewRenderer.NormalString, new PeerStationPortEditor(), true);
    }
  }

  class TopologyConfigStationNode : AbstractTreeNode, ITreeTableNode2, ITopologyNode
  {
    internal PNDevice SlaveConfig { get; set; }

    public TopologyConfigStationNode(PNDevice slaveConfig, ITreeTableModel treeTableModel, ITreeTableNode parent)
      : base(treeTableModel, parent)
    {
      this.SlaveConfig = slaveConfig;
    }

    public Icon Icon { get; set; }

    public TopologyNodeKey Key
    {
      // Port 0 stands for the station itself, so this key equals a port node's key only when that
      // port's number is 0.
      get { return new TopologyNodeKey(this.SlaveConfig.guid, 0); }
    }

    public TopologyConfigPortNode UpLinkPort { get; set; }

    public bool Expanded { get; set; }

    public override object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case 0:
          // Column 0 shows the icon and "deviceName (decoded station name)"; every other column
          // stays blank for station rows.
          string label = string.Format("{0} ({1})", SlaveConfig.deviceName, FormatUtil.DecodeStationname(this.SlaveConfig.StationName));
          return new IconLabelTreeTableViewCellData(this.Icon.ToBitmap(), label);

        default:
          return string.Empty;
      }
    }

    public override void SetValue(int nColumnIndex, object value)
    {
    }

    public override bool IsEditable(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case 0:
          return true;

        default:
          return false;
      }
    }

    public string GetToolTipText(int nColumnIndex)
    {
      return string.Empty;
    }
  }

  class TopologyConfigPortNode : AbstractTreeNode, ITreeTableNode2, ITopologyNode
  {
    internal TopologyConfigController TopoController { get; private set; }
    internal PNDevice SlaveConfig { get; private set; }
    internal PortData PortData { get; private set; }
    /// <summary>
    /// When set, column 0 appends the peer's raw station name and port, for example "port-001
    /// (dev1.port-002)".
    /// </summary>
    internal bool PeerInfo;

    private TopologyConfigPortNode()
    {
    }
    
    public TopologyConfigPortNode(TopologyConfigController controller, PNDevice slaveConfig, PortData portData, ITreeTableModel treeTableModel, TopologyConfigStationNode parent)
      : base(treeTableModel, parent)
    {
      this.TopoController = controller;
      this.SlaveConfig = slaveConfig;
      this.PortData = portData;
    }

    public TopologyConfigStationNode StationNode
    {
      get { return this.Parent as TopologyConfigStationNode; }
    }

    static System.Drawing.Icon s_icon = Strings.SubmoduleIcon;
    static System.Drawing.Icon s_green = TopoRes.cycle_green;
    static System.Drawing.Icon s_warn = TopoRes.cycle_yellow;
    static System.Drawing.Icon s_grey = TopoRes.cycle_grey;

    public override object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case 0:
          {
            ushort portNr = PortData.PortNr;

            Bitmap icon = null;
            // Ports that are ring-capable or default ring ports get the grey cycle icon; all other
            // ports get the submodule icon.
            if (this.IsRingPort)
            {
              icon = s_grey.ToBitmap();
            }
            else
            {
              icon = s_icon.ToBitmap();
            }

            string text = string.Format("port-{0:000}", portNr);
            if (PeerInfo && PortData.peerPort != null && !string.IsNullOrEmpty(PortData.peerPort.StationName))
            {
              text += "   (" + PortData.peerPort.StationName + string.Format(".port-{0:000})", PortData.peerPort.portNr);
            }
            return new IconLabelTreeTableViewCellData(icon, text);
          }

        case 1:
          {
            if (PortData.peerPort != null)
            {
              string peerStationName = FormatUtil.DecodeStationname(PortData.peerPort.StationName);
              // DecodeStationname may return null, which is shown as an empty cell.
              if (peerStationName == null)
              {
                return string.Empty;
              }
              return peerStationName;
            }
            else
            {
              return string.Empty;
            }
          }

        case 2:
          {
            // Peer port number 0 is shown as a blank cell.
            if (PortData.peerPort != null && PortData.peerPort.portNr > 0)
            {
              return string.Format("port-{0:000}", PortData.peerPort.portNr);
            }
            else
            {
              return string.Empty;
            }
          }

        default:
          return string.Empty;
      }
    }

    internal ValidationResult Validation { get; private set; }

    internal void ApplyValidation(ValidationResult validationResult)
    {
      this.Validation = validationResult;
      // Raises a change for this row, found by its index under the parent, so the view can repaint
      // the row's colour and tooltip.
      this._model.RaiseChanged(new TreeTableModelEventArgs(this.Parent, this.Parent.GetIndex(this), this));
    }

    public override void SetValue(int nColumnIndex, object value)
    {
      switch (nColumnIndex)
      {
        case 1:
        case 2:
          {
            // Only a TopologyConfigPortNode value changes anything: its device's station name and
            // port number become this port's peer. Any other value, null included, is ignored.
            TopologyConfigPortNode controllerPortNode = value as TopologyConfigPortNode;
            if (controllerPortNode != null)
            {
              TopoController.UpdatePeerPort(this, controllerPortNode.SlaveConfig.StationName, controllerPortNode.PortData.PortNr);
            }
          }
          break;
      }
    }

    public PeerStationAdapter List { get; set; }

    public TopologyNodeKey Key
    {
      get { return new TopologyNodeKey(this.SlaveConfig.guid, this.PortData.PortNr); }
    }

    public bool Expanded { get; set; }

    /// <summary>
    /// Columns 1 and 2 are the neighbour columns that use PeerStationPortEditor.
    /// </summary>
    public override bool IsEditable(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case 1:
          return true;
        case 2:
          return true;
        case 3:
          return true;
        default:
          return false;
      }
    }

    public string GetToolTipText(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case 1:
        case 2:
          {
            // Tooltips show the validation message only on the neighbour columns, and there is no
            // tooltip when no validation result is stored.
            if (this.Validation == null)
            {
              return string.Empty;
            }
            return this.Validation.message;
          }

        default:
          return string.Empty;
      }
    }

    internal bool IsRingPort
    {
      get { return this.PortData.portInfo != null && (this.PortData.portInfo.SupportsRingportConfig || this.PortData.portInfo.IsDefaultRingport); }
    }
  }

  /// <summary>
  /// Keeps the raw station name for writing and the decoded name for display; the name is decoded
  /// once, at construction.
  /// </summary>
  class PeerStationAdapter
  {
    internal string stationName;
    internal string visibleStationName;

    internal PeerStationAdapter(string stationName)
    {
      this.stationName = stationName;
      this.visibleStationName = FormatUtil.DecodeStationname(stationName);
    }

    public string StationName
    {
      get { return this.stationName; }
    }

    public string VisibleStationName
    {
      get { return this.visibleStationName; }
    }
  }

  class PortAdapter
  {
    internal PortAdapter(ushort portNr)
    {
      this.PortNr = portNr;
    }

    public ushort PortNr { get; private set; }

    public string Port
    {
      get
      {
        // Port 0 is shown blank; a non-zero port is shown as "port-" with three digits, so 7 gives
        // "port-007".
        if (this.PortNr > 0)
        {
          return string.Format("port-{0:000}", this.PortNr);
        }
        else
        {
          return string.Empty;
        }
      }
    }
  }

  class TopoValidationTreeTableViewRenderer : LabelTreeTableViewRenderer
  {
    public TopoValidationTreeTableViewRenderer(bool bPathEllipses)
      :base(bPathEllipses)
    {
    }

    protected override System.Drawing.Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
    {
      // Only port rows get special colours; every other row falls through to the base brush.
      var modelNode = node.View.GetModelNode(node) as TopologyConfigPortNode;

      // case when the uplink port of the station refers to this port
      bool upLinkWrittenToPort = false;
      if (modelNode != null && modelNode.StationNode != null && modelNode.StationNode.UpLinkPort != null && modelNode.StationNode.UpLinkPort.PortData != null)
      {
        var pordData = modelNode.StationNode.UpLinkPort.PortData;
        var portPeer = pordData.peerPort;
        if (portPeer != null)
        {
          var stationName = modelNode.SlaveConfig.StationName;
          var portNr = modelNode.PortData.PortNr;
          // Exact, case-sensitive comparison of station names, unlike the case-insensitive
          // matching in TopologyConfigController.
          if (portPeer.StationName == stationName && portPeer.portNr == portNr)
          {
            upLinkWrittenToPort = true;
          }
        }
      }

      // A validation result wins and makes the text red. Otherwise the text is grey when the
      // station's uplink port points at this port.
      if (modelNode != null && modelNode.Validation != null)
      {
        return new SolidBrush(System.Drawing.Color.Red);
      }
      else if (upLinkWrittenToPort)
      {
        return new SolidBrush(System.Drawing.Color.Gray);
      }
      return base.GetForeColorBrush(node, nColumnIndex);
    }

    public static ITreeTableViewRenderer NormalString
    {
      get { return s_normalString; }
    }
    /// <summary>
    /// A single shared instance serves both neighbour columns of TopologyConfigModel.
    /// </summary>
    private static ITreeTableViewRenderer s_normalString = new TopoValidationTreeTableViewRenderer(false);
  }


  /// <summary>
  /// A drop-down that hosts a UserControl with no padding or margin around it.
  /// </summary>
  class PopupWindow : ToolStripDropDown
  {
    private readonly UserControl content;
    private readonly ToolStripControlHost host;

    public PopupWindow(UserControl content)
    {
      if (content == null)
        throw new ArgumentNullException("content");

      this.content = content;
      this.AutoSize = true;
      this.DoubleBuffered = true;
      this.ResizeRedraw = true;

      this.host = new ToolStripControlHost(content);
      Padding pad;
      host.Padding = pad = host.Margin = Padding.Empty;
      this.Margin = this.Padding = pad;

      // Read before the next line overwrites content.MinimumSize with the content's current size.
      // The maximum size is one pixel larger, so the popup stays at the content's size.
      this.MinimumSize = content.MinimumSize;

      content.MinimumSize = content.Size;
      this.MaximumSize = new Size(content.Size.Width + 1, content.Size.Height + 1);
      content.Location = Point.Empty;

      this.Items.Add(host);
    }
  }


  class PeerStationPortEditor : ITreeTableViewEditor
  {
    public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
      if (node.View == null)
        return null;

      var modelNode = (node.View.GetModelNode(node) as TopologyConfigPortNode);
      // Opens no popup while inUpdate is set by a controller edit or import, or when the row is
      // not a port row.
      if (modelNode != null && !modelNode.TopoController.inUpdate)
      {
        var popup = new TopologyPopupControl();
        popup.Init(modelNode);
        var toolControl = popup;

        var component = node.View;

        Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
        bounds.Size = toolControl.Size;

        // The popup starts 3 px left of and 14 px above the cell text, sized to the popup control.
        Rectangle popupBounds = new Rectangle(bounds.X - 3, bounds.Y - 14, bounds.Width, bounds.Height);
        toolControl.Bounds = popupBounds;
        toolControl.Font = component.Font;
        toolControl.ForeColor = component.ForeColor;

        var p = toolControl.Location;
        // Clamps the popup into the view: first the bottom edge, then the right edge with 5 px
        // plus the scrollbar width to spare, then neither coordinate below 0. For example, with
        // view width 400, popup width 200, scrollbar 17 and X 250, the sum 250+200+22 exceeds 400,
        // so X becomes 178.
        if (component.Size.Height < p.Y + toolControl.Size.Height)
        {
          p.Y = component.Size.Height - toolControl.Size.Height;
        }
        if (p.Y < 0)
        {
          p.Y = 0;
        }

        if (component.Size.Width < p.X + toolControl.Size.Width + 5 + SystemInformation.VerticalScrollBarWidth)
        {
          p.X = component.Size.Width - toolControl.Size.Width - 5 - SystemInformation.VerticalScrollBarWidth;
        }
        if (p.X < 0)
        {
          p.X = 0;
        }
        toolControl.Location = p;

        return toolControl;
      }

      return null;
    }

    public object AcceptEdit(TreeTableViewNode node, Control control)
    {
      var modelNode = node.View.GetModelNode(node) as TopologyConfigPortNode;
      if (modelNode != null && control is TopologyPopupControl)
      {
        var popup = control as TopologyPopupControl;
        // Returns the popup's selected peer node, or null when the row or the control is of
        // another type.
        return popup.SelectedPeerNode;
      }
      return null;
    }

    public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
    {
      return false;
    }
  }
}
