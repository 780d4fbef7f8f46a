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
    }
}
