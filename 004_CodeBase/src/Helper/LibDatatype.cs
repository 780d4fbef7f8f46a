/*
 * Names in the LibDataTypes namespace. DbpVarType joins them into the qualified name
 * LibDataTypes.DBP.
 */
namespace CodeBase.Helper
{
    public static class LibDataType
    {
        public const string Namespace = "LibDataTypes";
        public const string Quality = "QUALITY";
        public const string Dbp = "DBP";
        public const string DbpVarType = Namespace + "." + Dbp;
    }
}
