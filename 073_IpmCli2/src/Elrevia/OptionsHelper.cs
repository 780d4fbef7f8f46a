/*
 * Reads and writes one boolean platform option, InspectionEnabled, kept under a fixed subkey of
 * the package manager settings. A missing or non-boolean value reads as true. The key is looked up
 * afresh through AP on every access, and SaveAsCompiledLibrary turns the option off around its
 * save.
 */
using PELTELOR.ElreVia.Core.Options;
using static PELTELOR.ElreVia.Core.Options.OptionRoot;
using IOptionKey = PELTELOR.ElreVia.Core.Options.IOptionKey;

namespace IpmCli2.Elrevia
{
    public static class OptionsHelper
    {
        const string integratedInstaller = "{4F397DD5-A3AE-4C83-9DE3-B622AD6A5403}";

        public static bool InspectionEnabled
        {
            get
            {
                const string valueName = nameof(InspectionEnabled);
                if (!OptionKeyInstallerIntegration.HasValue(valueName, typeof(bool)))
                    return true;
                return (bool)OptionKeyInstallerIntegration[valueName];
            }

            set => OptionKeyInstallerIntegration[nameof(InspectionEnabled)] = value;
        }

        static IOptionKey OptionKeyInstallerIntegration => AP.OptionStorage.GetRootKey(PackageManagerSettings).CreateSubKey(integratedInstaller);
    }
}
