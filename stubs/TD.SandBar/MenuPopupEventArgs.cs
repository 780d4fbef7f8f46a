// Stands in for the TD.SandBar menu library (not served by a registry): the arguments of a menu about to open.
using System;

namespace TD.SandBar
{
    public class MenuPopupEventArgs : EventArgs
    {
    }
}
