/*
 * Parses CM_ comment elements, which may run over several lines, by adding lines to the text until
 * the pattern matches. Node comments go into EcuComments by node name; message and signal comments
 * go into a MessageComment per message id. Clear resets both between files.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Reads comments (CM_ [BU_ name | BO_ id | SG_ id name | EV_ name] "text";), which may span lines.
    /// </summary>
    internal class CommentParser : IDbcElementParser
    {
        /// <summary>
        /// Singleline lets the escape pair \\. also take a newline; group 6 is the comment text,
        /// where a backslash escapes the next character.
        /// </summary>
        private static readonly Regex s_comment = new Regex(
            @"^CM_\s+(?:BU_\s+(\w+)\s+|BO_\s+(\d+)\s+|SG_\s+(\d+)\s+(\w+)\s+|EV_\s+(\w+)\s+)?""((?:[^""\\]|\\.)*)""\s*;",
            RegexOptions.Singleline);

        public Dictionary<string, string> EcuComments { get; } = new Dictionary<string, string>();

        public Dictionary<uint, MessageComment> MessageComments { get; } = new Dictionary<uint, MessageComment>();

        public void Clear()
        {
            EcuComments.Clear();
            MessageComments.Clear();
        }

        public bool Parse(PeekLineStreamReader streamReader, ErrorReporter reporter)
        {
            var line = streamReader.PeekLine();
            if (line == null || !line.StartsWith("CM_ ", StringComparison.Ordinal))
            {
                return false;
            }

            var text = streamReader.ReadLine();
            var match = s_comment.Match(text);
            // Each further line is joined with "\n" and the whole text is matched again, e.g. a
            // comment over three lines matches after two more lines are read.
            while (!match.Success && (line = streamReader.PeekLine()) != null)
            {
                text += "\n" + streamReader.ReadLine();
                match = s_comment.Match(text);
            }

            if (!match.Success)
            {
                // A comment left open reads to the end of the stream and then throws with all the
                // text gathered.
                throw new FormatException(string.Format(DbcErrorStrings.InvalidElement, text));
            }

            // Only escaped quotes are unescaped; other backslash pairs stay as written.
            var comment = match.Groups[6].Value.Replace("\\\"", "\"");
            // EV_ comments and comments without a target are consumed but not stored.
            if (match.Groups[1].Success)
            {
                EcuComments[match.Groups[1].Value] = comment;
            }
            else if (match.Groups[2].Success)
            {
                GetMessageComment(match.Groups[2].Value).Comment = comment;
            }
            else if (match.Groups[3].Success)
            {
                GetMessageComment(match.Groups[3].Value).SignalComments[match.Groups[4].Value] = comment;
            }

            return true;
        }

        /// <summary>
        /// Creates the entry for a message id on first use, so a signal comment may come before its
        /// message comment.
        /// </summary>
        private MessageComment GetMessageComment(string idText)
        {
            var id = uint.Parse(idText, CultureInfo.InvariantCulture);
            if (!MessageComments.TryGetValue(id, out var messageComment))
            {
                messageComment = new MessageComment();
                MessageComments[id] = messageComment;
            }

            return messageComment;
        }
    }
}
