/*
 * Compares each SRDO's configured COB-ID 1 with its current value. In check-only mode it returns
 * true at the first difference. Otherwise it saves the communication settings of every SRDO that
 * differs and returns false.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObjectExtension;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    public static class SafetyCOBIDHelper
    {
        public static bool CheckAndChangeCobIds(bool bCheckOnly, IConnector safecon)
        {
            foreach (SRDO srdo in SRDOHelper.LoadFromConfig(safecon))
            {
                if (srdo.COBID1InConfig != srdo.COBID1)
                {
                    if (!bCheckOnly)
                    {
                        srdo.SaveCommSettingsToConfig(safecon);
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
