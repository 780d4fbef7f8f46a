using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
    /// <summary>
    /// The PDO page's two editors, one above the other: the transmit PDOs and the receive PDOs of a remote
    /// device.
    /// </summary>
    public class PDOSplitView : UserControl
    {
        public PDOSplitView()
        {
            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            split.Orientation = Orientation.Horizontal;
            TPDOEditor = new PDOEditorControl();
            TPDOEditor.PDOType = PDOType.TPDO;
            TPDOEditor.Dock = DockStyle.Fill;
            RPDOEditor = new PDOEditorControl();
            RPDOEditor.PDOType = PDOType.RPDO;
            RPDOEditor.Dock = DockStyle.Fill;
            split.Panel1.Controls.Add(TPDOEditor);
            split.Panel2.Controls.Add(RPDOEditor);
            this.Controls.Add(split);
        }

        public PDOEditorControl TPDOEditor { get; private set; }

        public PDOEditorControl RPDOEditor { get; private set; }
    }
}
