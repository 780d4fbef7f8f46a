/*
 * Singleton exposing an OEM customization switch. ForceDisableLanguageModelCache is true only when
 * the value exists and reads true, so a missing value means false.
 */
namespace ELREVIA.ProjectLanguageModelProvider
{
    public class OptionService
    {
        public static OptionService Instance { get; } = new OptionService();

        public bool ForceDisableLanguageModelCache
        {
            get
            {
                return APEnvironment.Engine.OEMCustomization.HasValue("ProjectLanguageModelProvider", "DisableLanguageModelCache") && APEnvironment.Engine.OEMCustomization.GetBoolValue("ProjectLanguageModelProvider", "DisableLanguageModelCache");
            }
        }

        private OptionService()
        {
        }
    }
}
