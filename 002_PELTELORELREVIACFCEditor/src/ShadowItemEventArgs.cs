/*
 * Event arguments that carry no data beyond EventArgs.
 */
using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    public class ShadowItemEventArgs : EventArgs
    {
    }
}
