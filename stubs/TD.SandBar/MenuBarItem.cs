// Stands in for the TD.SandBar menu library (not served by a registry): a top-level menu of a menu bar, also used as a context menu.
namespace TD.SandBar
{
    public class MenuBarItem : TopLevelMenuItemBase
    {
    }
}
