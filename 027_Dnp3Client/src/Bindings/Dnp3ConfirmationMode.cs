/*
 * Defines a three-valued confirmation setting whose members carry the fixed integers 0, 1 and 2.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;

namespace Dnp3.Client.Bindings
{
    public enum Dnp3ConfirmationMode
    {
        Never = 0,
        Sometimes = 1,
        Always = 2
    }
}
