/*
 * Exposes two code-generator target settings, looked up by their path key on every access and not
 * held between calls. CompilationRelevantRequiredTypeGuidProvider reads both per device and parses
 * their string values as GUIDs.
 */
namespace ELREVIA.ProjectLanguageModelProvider
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.TargetSettings;

    [TypeGuid("{338BCBAA-5B30-47CA-A735-5FAEFA9A36B0}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        internal static IRegisteredTargetSetting MemoryAllocationCallback
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\memory-allocation-callback");
            }
        }

        internal static IRegisteredTargetSetting CodegeneratorGuid
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\codegenerator-guid");
            }
        }
    }
}
