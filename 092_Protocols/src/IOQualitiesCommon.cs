/*
 * Shared naming constants: the GVL name, a quality variable name pattern with a {0} placeholder
 * (formatting it with AI1 gives QUALITY_AI1), and the type name.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Device;

namespace Protocols
{
    public static class IOQualitiesCommon
    {
        public const string GvlName = "IOQualities";
        public const string QualityVariableName = "QUALITY_{0}";
        public const string QualityVarType = "LibDataTypes.QUALITY";
    }
}
