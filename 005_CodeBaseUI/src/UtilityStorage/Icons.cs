using System.Drawing;

namespace UtilityStorage
{
    /// <summary>
    /// Images shared by the grid cells.
    /// </summary>
    public static class Icons
    {
        private static Bitmap _multilineTextBoxCellClosed;

        /// <summary>
        /// The 9x9 mark drawn in a closed multi-line cell; a blank placeholder image.
        /// </summary>
        public static Bitmap MultilineTextBoxCell_Closed => _multilineTextBoxCellClosed ?? (_multilineTextBoxCellClosed = new Bitmap(9, 9));
    }
}
