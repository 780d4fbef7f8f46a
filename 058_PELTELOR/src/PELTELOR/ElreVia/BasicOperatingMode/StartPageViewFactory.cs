using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.BasicOperatingMode
{
    /// <summary>
    /// The factory through which the frame opens the start page (ViewStartPageCommand).
    /// </summary>
    [TypeGuid("{99CA28A5-B8AC-4977-ADAF-7BF39912D8E9}")]
    public class StartPageViewFactory : IViewFactory
    {
        public IView Create()
        {
            return new StartPageView();
        }
    }
}
