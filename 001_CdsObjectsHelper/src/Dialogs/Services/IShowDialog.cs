using System;
using System.Windows.Forms;

namespace CdsObjectsHelper.Dialogs.Services
{
    /// <summary>
    /// Shows a form as a dialog over the main window.
    /// </summary>
    public interface IShowDialog
    {
        DialogResult Execute<TForm>() where TForm : Form, new();

        DialogResult Execute<TForm>(Action<TForm> configureForm) where TForm : Form, new();

        TResult Execute<TForm, TResult>(Func<TForm, TResult> handleResult) where TForm : Form, new();

        TResult Execute<TForm, TResult>(Action<TForm> configureForm, Func<TForm, TResult> handleResult) where TForm : Form, new();
    }
}
