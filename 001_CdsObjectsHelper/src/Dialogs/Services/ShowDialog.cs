/*
 * Shows a form of the requested type modally over the frame form. The caller can configure it
 * before it is shown and turn it into a result afterwards. Every overload ends in the
 * four-argument Execute, which fills a missing configure step with a no-op and a missing result
 * step with a read of DialogResult. The form is created, configured, shown, read and then
 * disposed, with disposal in a finally block.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using CommunityToolkit.Diagnostics;
using System;
using System.Windows.Forms;

namespace CdsObjectsHelper.Dialogs.Services
{
    /// <summary>
    /// A helper for the common dialogs. 
    /// </summary>
    [TypeGuid("{D4F6CC4D-D5E2-43C0-832C-76A5C63A5817}")]
    public class ShowDialog : IShowDialog
    {
        // Fields
        private readonly IWinFormWrapper frameForm;

        // Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ShowDialog"/> class.
        /// </summary>
        public ShowDialog()
            : this(CdsObjectsHelper.AP.Deps.FrameForm)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowDialog"/> class.
        /// </summary>
        public ShowDialog(IWinFormWrapper frameForm)
        {
            Guard.IsNotNull(frameForm, nameof(frameForm));
            this.frameForm = frameForm;
        }

        /// <inheritdoc/>
        public DialogResult Execute<TForm>() where TForm : Form, new()
        {
            return Execute<TForm>(form => { });
        }

        /// <inheritdoc/>
        public DialogResult Execute<TForm>(Action<TForm> configureForm) where TForm : Form, new()
        {
            Guard.IsNotNull(configureForm, nameof(configureForm));

            // DialogResult is read inside handleResult, before the form is disposed.
            return Execute<TForm, DialogResult>(configureForm, form => form.DialogResult);
        }

        /// <inheritdoc/>
        public TResult Execute<TForm, TResult>(Func<TForm, TResult> handleResult) where TForm : Form, new()
        {
            Guard.IsNotNull(handleResult, nameof(handleResult));

            return Execute<TForm, TResult>(form => { }, handleResult);
        }

        /// <inheritdoc/>
        public TResult Execute<TForm, TResult>(Action<TForm> configureForm, Func<TForm, TResult> handleResult) where TForm : Form, new()
        {
            Guard.IsNotNull(configureForm, nameof(configureForm));
            Guard.IsNotNull(handleResult, nameof(handleResult));

            // The form is created before the try, so a throwing constructor leaves nothing to
            // dispose.
            var form = new TForm();

            // The cast of frameForm to IWin32Window throws if the wrapper does not implement it.
            // That happens inside the try, so the form is still disposed.
            try
            {
                // configure /log...
                configureForm(form);

                // show
                form.ShowDialog((IWin32Window)frameForm);

                // handle results
                return handleResult(form);
            }
            finally
            {
                // Disposal runs after handleResult, so handleResult may read the form's controls.
                // A form that handleResult returns or keeps is already disposed by then.
                form.Dispose();
            }
        }
    }
}
