using CodeBase.ThreeS.Utilities;

namespace MasterTool
{

  /// <summary>
  /// Wrapper for original ElreVia PositionHelper
  /// </summary>
  internal class PositionHelper : IPositionHelper
  {
    /// <inheritdoc/>
    public long CombinePosition(long positionId, short positionOffset)
    {
      // All encoding of id and offset into one long is left to the ElreVia helper, so the results
      // match that helper's own positions.
      return PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(positionId, positionOffset);
    }

    /// <inheritdoc/>
    public void SplitPosition(long position, out long positionId, out short positionOffset)
    {
      PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(position, out positionId, out positionOffset);
    }
  }
}
