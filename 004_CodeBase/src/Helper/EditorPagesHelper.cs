/*
 * Identifier strings for the all-parameters and module-parameters editor pages.
 */
namespace CodeBase.Helper
{
    public static class EditorPagesHelper
    {
        public const string AllParametersPageIdentifier = "AllParametersPage";
        public const string ModuleParametersPageIdentifier = "ModuleParametersPage";
    }
}
