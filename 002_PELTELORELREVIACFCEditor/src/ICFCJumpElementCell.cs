/*
 * Marker for jump element cells; adds nothing to ICFCBasicElementCell.
 */
using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCJumpElementCell : ICFCBasicElementCell
    {
    }
}
