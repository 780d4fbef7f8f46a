using System;
using System.Windows.Forms;

namespace CdsObjectsHelper.Dialogs.Services
{
    /// <summary>
    /// Shows the open file dialog over the main window.
    /// </summary>
    public interface IShowOpenFileDialog
    {
        DialogResult Execute();

        DialogResult Execute(Action<OpenFileDialog> configureForm);

        TResult Execute<TResult>(Func<OpenFileDialog, TResult> handleResult);

        TResult Execute<TResult>(Action<OpenFileDialog> configureForm, Func<OpenFileDialog, TResult> handleResult);
    }
}
