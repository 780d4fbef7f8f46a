/*
 * Tells whether an AccessRight value has the Write flag set, whatever other flags it carries.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.CANopenCommon.Extensions
{
    public static class AccessRightExtension
    {
        public static bool IsWritable(this AccessRight access)
        {
            return (access & AccessRight.Write) == AccessRight.Write;
        }
    }
}
