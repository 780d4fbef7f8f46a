/*
 * Names for the Disables global variable list and its BOOL DISABLE model variable.
 */
namespace CodeBase.Mappings
{
    public static class DisableCommon
    {
        public const string GvlName = "Disables";
        public const string DataType = "BOOL";
        public const string ModelVariableName = "DISABLE";
    }
}
