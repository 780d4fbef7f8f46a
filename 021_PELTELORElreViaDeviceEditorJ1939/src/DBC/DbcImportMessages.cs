/*
 * Wraps an import log entry as a J1939 error, so its severity and formatted text come straight
 * from the LogMessage. It also supplies one shared message category whose caption is the DBC
 * import string and which has no icon.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC
{
    using System;
    using Core.Messages;
    using Core.Components;
    using Errors;
    using NetworkImport;

    internal class DbcImportMessage : J1939ErrorBase
    {
        private readonly LogMessage _logMessage;

        public DbcImportMessage(LogMessage logMessage)
            : base(-1, Guid.Empty, bCompileMessage: false)
        {
            _logMessage = logMessage;
        }

        public override Severity Severity => _logMessage.Type;
        public override string Text => _logMessage.DisplayText;
    }

    [TypeGuid("{85221AC9-728B-44A1-A9D5-AA132FE682C4}")]
    public class DbcImportMessageCategory : IMessageCategory
    {
        private static DbcImportMessageCategory s_instance;
        /// <summary>
        /// Created on first access and returned on every later access.
        /// </summary>
        public static DbcImportMessageCategory Instance => s_instance ?? (s_instance = new DbcImportMessageCategory());

        public string Text => ImportNetworkCommandStrings.DbcImport;
        public System.Drawing.Icon Icon => null;
    }
}
