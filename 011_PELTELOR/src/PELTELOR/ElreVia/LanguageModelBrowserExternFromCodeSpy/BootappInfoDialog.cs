/*
 * Shows a parsed boot application in a read-only text box that fills the dialog, with the file
 * name as the title. GetText builds the text in one pass: the header values one per line, then the
 * area count with one line per area, then the code block count with one line per block.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
    /// <summary>
    /// Shows what was read from a boot application file: its project and application data, its
    /// areas and its code blocks.
    /// </summary>
    public class BootappInfoDialog : Form
    {
        private readonly TextBox _txtInfo = new TextBox();

        public BootappInfoDialog(string stFileName, BootAppInfo info)
        {
            Text = stFileName;
            Width = 600;
            Height = 500;
            _txtInfo.Multiline = true;
            _txtInfo.ReadOnly = true;
            _txtInfo.ScrollBars = ScrollBars.Both;
            _txtInfo.Dock = DockStyle.Fill;
            _txtInfo.Text = GetText(info);
            Controls.Add(_txtInfo);
        }

        /// <summary>
        /// The text the dialog shows for the boot application.
        /// </summary>
        internal static string GetText(BootAppInfo info)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Application: " + info.ApplicationName);
            sb.AppendLine("Project: " + info.ProjectName);
            sb.AppendLine("Version: " + info.Version);
            sb.AppendLine("Author: " + info.Author);
            sb.AppendLine("Description: " + info.Description);
            sb.AppendLine("Profile: " + info.Profile);
            sb.AppendLine("Compiler version: " + info.CompilerVersion);
            sb.AppendLine("Last modification: " + info.LastModification);
            sb.AppendLine("Code id: " + info.guidCode);
            sb.AppendLine("Data id: " + info.guidData);
            // Areas and POUs are read through Count, so both must be set. A null header value only
            // leaves its label empty after the colon.
            sb.AppendLine(string.Format("Areas: {0}", info.Areas.Count));
            foreach (AreaInfo area in info.Areas)
                sb.AppendLine(string.Format("  Area {0}: {1} bytes, flags {2}, checksum 0x{3:X8}", area.Index, area.Size, area.Flags, area.Checksum));
            sb.AppendLine(string.Format("Code blocks: {0}", info.POUs.Count));
            foreach (PouInfo pou in info.POUs)
                sb.AppendLine(string.Format("  Area {0}, offset 0x{1:X}: {2} bytes", pou.Location.Area, pou.Location.Offset, pou.Code == null ? 0 : pou.Code.Length));
            return sb.ToString();
        }
    }
}
