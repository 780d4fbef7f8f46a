/*
 * Base cell contract that adds a neighbour lookup by direction with an alternative flag.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCCell : IGfxCell
    {
        IGfxCell GetNeighborCell(GfxDirection direction, bool alternative);
    }
}
