using System;
using System.Text;
using System.IO;

using PELTELOR.ElreVia.CodeSpy;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeSpy.Common
{
    /// <summary>
    /// This abstract class adds export capability to the controller. 
    /// </summary>
    abstract class AbstractCodeSpyController
    {
        /// <summary>
        /// Exports the model to the defined file - the columns are separated with CultureInfo.CurrentCulture.TextInfo.ListSeparator.
        /// </summary>
        /// <param name="tableModelToExport">Model to export, when null nothing is exported.</param>
        /// <param name="stFilePath">The path to export to.</param>
        protected void Export(AbstractExportableTableModel tableModelToExport, string stFilePath)
        {
            // Any failure, including opening the file, is reported through the message service and
            // not rethrown.
            try
            {
                using (AuthFileStream f = AuthFile.OpenWrite(stFilePath))
                {
                    // Writes UTF-16 text. The separator is the current culture's list separator,
                    // for example ";" in cultures that use a decimal comma.
                    using (StreamWriter sw = new StreamWriter(f, Encoding.Unicode))
                    {
                        // With a null model the file is still created, and it is left with no
                        // rows.
                        if (tableModelToExport != null)
                        {
                            tableModelToExport.ExportColumns(sw, System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator);
                            tableModelToExport.ExportNodes(sw, System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string stMessage = string.Format(Strings.ExportError, ex.Message);
                APEnvironment.MessageService.Error(stMessage, "", null);
            }
        }
    }
}
