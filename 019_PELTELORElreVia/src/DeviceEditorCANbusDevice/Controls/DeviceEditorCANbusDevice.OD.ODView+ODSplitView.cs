using System.Windows.Forms;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.CANopenCommon.Controls;
using PELTELOR.ElreVia.CANopenCommon.Controls.ExtendedTreeView;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
}
