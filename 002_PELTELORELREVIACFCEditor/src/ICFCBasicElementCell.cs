/*
 * Contract for a chart element cell: it finds the text cell for a pin cell and a text cell's
 * neighbour by direction, and states its minimum and maximum pin counts.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCBasicElementCell : ICFCCell
    {
        ICFCTextCell GetTextCellForPinCell(ICFCPinCell pinCell);
        IGfxCell GetNeighborCellOfTextCell(ICFCTextCell textCell, GfxDirection direction);
        ICFCTextCell NameTextCell { get; }
        int MaxInputPinCount { get; }
        int MaxOutputPinCount { get; }
        int MinInputPinCount { get; }
        int MinOutputPinCount { get; }
    }
}
