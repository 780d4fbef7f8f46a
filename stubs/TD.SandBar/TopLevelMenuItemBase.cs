// Stands in for the TD.SandBar menu library (not served by a registry): a menu shown from a bar.
namespace TD.SandBar
{
    public abstract class TopLevelMenuItemBase : MenuItemBase
    {
        public enum MenuAnimation
        {
            None,
            System
        }
    }
}
