/*
 * Collects online-mode handlers and applies one online or offline switch to all of them in the
 * order they were added; Controls builds a new array of their controls on every read.
 */
using CodeBaseUI.Grid;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CodeBaseUI.OnlineMode
{
    public class OnlineControlsManager
    {
        private readonly List<IOnlineControlHandler> _handlers = new List<IOnlineControlHandler>();

        public Control[] Controls => _handlers.Select(h => h.Control).ToArray();

        public void AddHandler(IOnlineControlHandler handler)
        {
            // Duplicates are not checked, so a handler added twice is updated twice.
            _handlers.Add(handler);
        }

        public void UpdateOnlineMode(bool isOnline)
        {
            foreach (var handler in _handlers)
            {
                handler.UpdateOnlineMode(isOnline);
            }
        }
    }
}
