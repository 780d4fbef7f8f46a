/*
 * Implements the script dialogs with Windows Forms: opening and saving files, choosing a folder,
 * and entering text. Each dialog is shown modally and disposed by its using block. A dialog closed
 * without OK returns null. Password and credential queries throw even in UI mode. Messages and
 * prompts come from ScriptUiBase.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ScriptDriverSystem.UI;
using Lib = PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
    /// <summary>
    /// Implementation of IScriptUI with dialogs
    /// </summary>
    internal class ScriptUi : ScriptUiBase, Lib.IScriptUI
    {
        internal ScriptUi(SystemImpl system)
            : base(system)
        { }

        public object open_file_dialog(string title = null, string filename = null, string directory = null, string filter = null, int? filter_index = null,
                                       string default_extension = null, Guid? stateguid = null, bool multiselect = false, bool check_file_exists = true,
                                       bool check_path_exists = true)
        {

            using (var dialog = new OpenFileDialog())
            {
                // A null title falls back to a resource text.
                dialog.Title = title ?? Resource1.OpenFileTitle;
                if (filename != null)
                    dialog.FileName = filename;
                // Without a directory the process's current directory is used, and
                // RestoreDirectory makes the dialog put the current directory back after it
                // closes.
                dialog.InitialDirectory = directory ?? Environment.CurrentDirectory;
                dialog.RestoreDirectory = true;

                if (filter != null)
                    dialog.Filter = filter;
                if (filter_index != null)
                    dialog.FilterIndex = (int)filter_index;

                if (default_extension != null)
                    dialog.DefaultExt = default_extension;
                // Called after the explicit settings above, so any dialog property it sets takes
                // precedence over them.
                if (stateguid != null)
                    FileDialogHelper.RestoreState(dialog, (Guid)stateguid);
                dialog.Multiselect = multiselect;
                dialog.CheckFileExists = check_file_exists;
                dialog.CheckPathExists = check_path_exists;

                if (dialog.ShowDialog() == DialogResult.OK)
                {

                    // State is stored only on OK, so cancelling keeps the previously saved state.
                    if (stateguid != null)
                        FileDialogHelper.StoreState(dialog, (Guid)stateguid);

                    // With multiselect the result is always a Python tuple, even for one file;
                    // otherwise it is a single path string.
                    if (multiselect)
                        return _system.Executor.Engine.CreatePythonTuple(dialog.FileNames);

                    return dialog.FileName;
                }
                return null;
            }
        }

        public string save_file_dialog(string title = null, string filename = null, string directory = null, string filter = null, int? filter_index = null,
                                       string default_extension = null, Guid? stateguid = null, bool check_file_exists = false,
                                       bool check_path_exists = false, bool check_overwrite = true, bool check_create = false)
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.Title = title ?? Resource1.SaveFileTitle;
                if (filename != null)
                    dialog.FileName = filename;
                dialog.InitialDirectory = directory ?? Environment.CurrentDirectory;
                dialog.RestoreDirectory = true;

                if (filter != null)
                    dialog.Filter = filter;
                if (filter_index != null)
                    dialog.FilterIndex = (int)filter_index;

                if (default_extension != null)
                    dialog.DefaultExt = default_extension;
                if (stateguid != null)
                    FileDialogHelper.RestoreState(dialog, (Guid)stateguid);
                // The defaults differ from open_file_dialog: no existence checks, an overwrite
                // prompt on, and a create prompt off.
                dialog.CheckFileExists = check_file_exists;
                dialog.CheckPathExists = check_path_exists;
                dialog.OverwritePrompt = check_overwrite;
                dialog.CreatePrompt = check_create;

                if (dialog.ShowDialog() == DialogResult.OK)
                {

                    if (stateguid != null)
                        FileDialogHelper.StoreState(dialog, (Guid)stateguid);
                    return dialog.FileName;
                }
                return null;
            }
        }

        public string browse_directory_dialog(string message, string path = "", Environment.SpecialFolder root_folder = Environment.SpecialFolder.MyComputer, bool new_folder_button = true)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = message;
                // The "" default applies only when the argument is omitted, so an explicit null is
                // turned into an empty string here.
                dialog.SelectedPath = path ?? "";
                dialog.RootFolder = root_folder;
                dialog.ShowNewFolderButton = new_folder_button;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    return dialog.SelectedPath;
                }
                return null;
            }
        }

        public string query_string(string message = "", string text = "", bool multi_line = false, bool cancellable = false)
        {
            // Both dialog types take the same Message, Cancellable and UserString, so the only
            // difference is single-line or multi-line input.
            if (multi_line)
            {
                using (var dialog = new MultilineTextDialog() { Message = message, Cancellable = cancellable, UserString = text })
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                        return dialog.UserString;
                }
            }
            else
            {
                using (var dialog = new TextDialog() { Message = message, Cancellable = cancellable, UserString = text })
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                        return dialog.UserString;
                }
            }
            // Any result other than OK, for example a cancelled dialog, returns null.
            return null;
        }

        public string query_password(string message, string password, bool cancellable = false)
        {
            // Throws on every call, whatever the arguments.
            throw new NotSupportedException(string.Format(Resource1.Error_NoLongerSupportedInUiMode, "query_password"));
        }

        public IList<object> query_credentials(string message, string username, string password, bool cancellable)
        {
            throw new NotSupportedException(string.Format(Resource1.Error_NoLongerSupportedInUiMode, "query_credentials"));
        }
    }
}
