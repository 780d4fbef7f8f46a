/*
 * A position: X, Y and Z from IVector3, plus AA, BB and CC, a get-only array A that is filled in
 * place, and the 16-bit fields AUXDATA and SPROFILE.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CNCFBInstance
{	
    [ReleasedInterface]
    public interface IPosData
        : IVector3
    {	
        double AA { get; set; }
        double BB { get; set; }
        double CC { get; set; }
        double[] A { get; }
        UInt16 AUXDATA { get; set; }
		UInt16 SPROFILE { get; set; }
    }
}
