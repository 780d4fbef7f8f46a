/*
 * String names of IEC data types, with some sized STRING forms, a regex for any sized STRING,
 * pointer and internal names, and one qualified server type. Comparing or generating declarations
 * needs the spelling to match exactly.
 */
namespace CodeBase.Helper
{
    public static class IecTypes
    {
        public const string Sint = "SINT";
        public const string Int = "INT";
        public const string Dint = "DINT";
        public const string Lint = "LINT";

        public const string Usint = "USINT";
        public const string Uint = "UINT";
        public const string Udint = "UDINT";
        public const string Ulint = "ULINT";

        public const string Real = "REAL";
        public const string Lreal = "LREAL";

        public const string Byte = "BYTE";
        public const string Word = "WORD";
        public const string Dword = "DWORD";
        public const string Lword = "LWORD";

        public const string String = "STRING";
        /// <summary>
        /// Sized STRING forms. The number in parentheses is the declared maximum length.
        /// </summary>
        public const string String32 = "STRING(32)";
        public const string String65 = "STRING(65)";
        public const string String64 = "STRING(64)";
        public const string String128 = "STRING(128)";
        public const string String129 = "STRING(129)";
        public const string String255 = "STRING(255)";
        /// <summary>
        /// This is a regex pattern, not a type name. \d{1,} needs at least one digit, so it matches
        /// STRING(32) or STRING(255) but not STRING or STRING(). The pattern has no anchors, so it
        /// also matches inside longer text such as ARRAY [0..1] OF STRING(10).
        /// </summary>
        public const string StringRegex = @"STRING\(\d{1,}\)";

        public const string Bool = "BOOL";
        public const string Time = "TIME";
        public const string TimeOfDay = "TIME_OF_DAY";
        public const string Date = "DATE";
        public const string DateAndTime = "DATE_AND_TIME";
        public const string Bit = "BIT";
        public const string Ltime = "LTIME";
        public const string Wstring = "WSTRING";

        /// <summary>
        /// These names have a leading double underscore. Keep the exact spelling when comparing
        /// them.
        /// </summary>
        public const string Uxint = "__UXINT";
        public const string Xword = "__XWORD";

        public const string Pointer = "POINTER";

        /// <summary>
        /// Qualified name from the IEC61850ServerXtorm namespace. The two attributes only silence
        /// underscore-naming analyzer rules for this identifier.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Naming",
            "CA1707:IdentifiersShouldNotContainUnderscores",
            Justification = "Identifier name is correct")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.StyleCop.CSharp.NamingRules",
            "SA1310:FieldNamesMustNotContainUnderscore",
            Justification = "TODO: Fix and remove this when possible.")]
        public const string TyIec61850_at_Int32 = "IEC61850ServerXtorm.TYIEC61850_AT_INT32";
    }
}
