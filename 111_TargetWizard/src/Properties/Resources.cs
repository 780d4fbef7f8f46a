using System.Globalization;
using System.Resources;

namespace TargetWizard.Properties
{
    /// <summary>
    /// Access to the texts of Properties/Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager => resourceManager ??= new ResourceManager("TargetWizard.Properties.Resources", typeof(Resources).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static string Wizard_Controller => ResourceManager.GetString("Wizard_Controller", Culture);

        internal static string Wizard_Fieldbuses => ResourceManager.GetString("Wizard_Fieldbuses", Culture);

        internal static string Wizard_Back => ResourceManager.GetString("Wizard_Back", Culture);

        internal static string Wizard_Cancel => ResourceManager.GetString("Wizard_Cancel", Culture);

        internal static string Wizard_Finish => ResourceManager.GetString("Wizard_Finish", Culture);

        internal static string Wizard_Next => ResourceManager.GetString("Wizard_Next", Culture);

        internal static string Wizard_Title => ResourceManager.GetString("Wizard_Title", Culture);
    }
}
