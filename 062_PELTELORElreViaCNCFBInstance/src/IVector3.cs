/*
 * Three settable double components; IPosData builds on it, and IGeoData uses it for vX, vY and vN.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    [ReleasedInterface]
    public interface IVector3
    {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set;  }
    }
}
