namespace PELTELOR.ElreVia.CodeSpy.Common
{
    /// <summary>
    /// Defines a listener interface to be notified about zoom events with a specific zoom percentage.
    /// </summary>
    public interface IZoomControlListener
    {
        /// <summary>
        /// Called when zoom factor changed. Notifies about the zoom percentage being set.
        /// </summary>
        /// <param name="zoomPercentage">Percentage to be zoomed.</param>
        void SetZoom(float zoomPercentage);
    }
}
