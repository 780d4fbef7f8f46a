/*
 * Reads the programs page's texts from the embedded resource named in ResourceManager. The manager
 * is created on first access and reused after that. Each property looks up its text again on every
 * read using Culture, and a null Culture means the current UI culture.
 */
using System.Globalization;
using System.Resources;

namespace TargetWizard.TargetPages.ProgramsWizardPage.Strings
{
    /// <summary>
    /// Access to the texts of the programs page's Strings.resx.
    /// </summary>
    internal static class Strings
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager => resourceManager ??= new ResourceManager("TargetWizard.TargetPages.ProgramsWizardPage.Strings.Strings", typeof(Strings).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static string ProgramsPage_Programs => ResourceManager.GetString("ProgramsPage_Programs", Culture);

        internal static string ProgramsPage_NoLanguage => ResourceManager.GetString("ProgramsPage_NoLanguage", Culture);
    }
}
