/*
 * Holds the identifiers of the import and export commands for the context menu and the main menu,
 * each kept as constant text and as a parsed Guid.
 */
using System;

namespace ImportExport.Guids
{
    public static class CommandGuids
    {

        public const string ImportContextMenuCommandGuidText = "{7151012c-f5f8-4b6c-8d2f-51485eb85c05}";
        public const string ImportMainMenuCommandGuidText = "{89ff3723-f506-45f3-832b-ec13d57e20c3}";

        /// <summary>
        /// Parsed from the const text once, when the type initializes; the text form stays usable
        /// where a compile-time constant is required, such as attribute arguments.
        /// </summary>
        public static readonly Guid ImportContextMenuCommandGuid = new Guid(ImportContextMenuCommandGuidText);
        public static readonly Guid ImportMainMenuCommandGuid = new Guid(ImportMainMenuCommandGuidText);

        public const string ExportContextMenuCommandGuidText = "{444ee3df-e25a-487d-9052-c9a900399c1f}";
        public const string ExportMainMenuCommandGuidText = "{9ecea188-cfc9-4df2-848c-5650593715a9}";

        public static readonly Guid ExportContextMenuCommandGuid = new Guid(ExportContextMenuCommandGuidText);
        public static readonly Guid ExportMainMenuCommandGuid = new Guid(ExportMainMenuCommandGuidText);
    }
}
