/*
 * Contract for a control that switches its state when online mode changes.
 */
using System.Windows.Forms;

namespace CodeBaseUI.OnlineMode
{
    public interface IOnlineControlHandler
    {
        Control Control { get; }

        void UpdateOnlineMode(bool isOnline);
    }
}
