/*
 * Numbers five object kinds from 0 (DigInputs) to 4 (Encoder) in declaration order.
 */
using System.Text;

using System.Windows.Forms;

using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    internal enum ObjectType
    {
        DigInputs = 0,
        DigOutputs,
        AnaInputs,
        AnaOutputs,
        Encoder
    }
}
