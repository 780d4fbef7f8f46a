/*
 * Holds three settable integers for an image: its x position, right edge and bitmap size.
 */
namespace PELTELOR.ElreVia.CFCEditor
{
    class ImageParams
    {
        internal int ImageX { get; set; }
        internal int ImageRight { get; set; }
        internal int BitmapSize { get; set; }
    }
}
