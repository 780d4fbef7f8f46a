/*
 * Collects severity-tagged log messages in a list. A LogMessage shows its text alone when Position
 * is negative, and otherwise formats the position and text through the ErrorWithLine resource
 * string; ToString returns that same display text.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC
{
    using System.Collections.Generic;
    using Core.Messages;

    public class ErrorReporter
    {
        public List<LogMessage> LogMessages { get; } = new List<LogMessage>();

        public void AddLogMessage(Severity type, int position, string text)
        {
            LogMessages.Add(new LogMessage { Text = text, Position = position, Type = type});
        }
    }

    public class LogMessage
    {
        public Severity Type { get; set; }
        public int Position { get; set; }
        public string Text { get; set; }
        public string DisplayText => Position < 0 ? Text : string.Format(DbcErrorStrings.ErrorWithLine, Position, Text);

        public override string ToString() => DisplayText;
    }
}
