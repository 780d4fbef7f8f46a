using PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.CANopenCommon.Extensions
{
    public static class IParameterSet2Extension
    {
        /// <summary>
        /// The section named so below the given one (among the top-level sections when it is null), created when missing.
        /// </summary>
        public static IParameterSection2 GetOrCreateSection(this IParameterSet2 paramSet, IParameterSection2 subsection, string stName)
        {
            return IoRangeParamHelper.GetOrCreateSection(paramSet, subsection, stName);
        }
    }
}
