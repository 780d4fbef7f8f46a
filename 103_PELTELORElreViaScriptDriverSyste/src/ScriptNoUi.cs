/*
 * Implements the dialog and query part of the script UI for runs without a user interface. Each of
 * these methods throws NotSupportedException, with the method's name inserted into a resource
 * message. Messages and prompts come from ScriptUiBase, so they still work here.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
    internal class ScriptNoUi : ScriptUiBase, IScriptUI
    {
        internal ScriptNoUi(SystemImpl system)
            : base(system)
        { }

        /// <summary>
        /// The parameters exist only to match IScriptUI and none of them is read.
        /// </summary>
        public object open_file_dialog(string title, string filename, string directory, string filter, int? filterIndex,
                                       string default_extension, Guid? stateguid, bool multiselect, bool check_file_exists,
                                       bool check_path_exists)
        {
            // The method name is the format argument, so one resource text serves every
            // unsupported call.
            throw new NotSupportedException(string.Format(Resource1.Error_NoLongerSupportedInNoUiMode, "open_file_dialog"));
        }

        public string save_file_dialog(string title, string filename, string directory, string filter, int? filterIndex,
                                       string default_extension, Guid? stateguid, bool check_file_exists,
                                       bool check_path_exists, bool check_overwrite, bool check_create)
        {
            throw new NotSupportedException(string.Format(Resource1.Error_NoLongerSupportedInNoUiMode, "save_file_dialog"));
        }

        public string browse_directory_dialog(string message, string path, Environment.SpecialFolder root_folder, bool new_folder_button)
        {
            throw new NotSupportedException(string.Format(Resource1.Error_NoLongerSupportedInNoUiMode, "browse_directory_dialog"));
        }

        public string query_string(string message, string text, bool multi_line, bool cancellable)
        {
            throw new NotSupportedException(string.Format(Resource1.Error_NoLongerSupportedInNoUiMode, "query_string"));
        }

        public string query_password(string message, string password, bool cancellable)
        {
            throw new NotSupportedException(string.Format(Resource1.Error_NoLongerSupportedInNoUiMode, "query_password"));
        }

        public IList<object> query_credentials(string message, string username, string password, bool cancellable)
        {
            throw new NotSupportedException(string.Format(Resource1.Error_NoLongerSupportedInNoUiMode, "query_credentials"));
        }
    }
}
