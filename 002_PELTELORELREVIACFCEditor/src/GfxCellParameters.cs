#region Using declarations
using System.Windows.Forms;
using System.Drawing.Drawing2D;

#endregion


namespace PELTELOR.ElreVia.CFCEditor
{
  /// <summary>
  /// This class holds the parameters to bild a cell.
  /// </summary>
  public class GfxCellParameters
  {
    #region Constructors
    public GfxCellParameters()
    {
    }
    #endregion

    #region Properties
    internal bool IsInput { get; set; }

    internal bool IsOutput { get; set; }

    #endregion

  }
}
