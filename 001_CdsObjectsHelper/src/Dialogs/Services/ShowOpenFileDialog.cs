/*
 * Shows an OpenFileDialog modally over the frame form, with optional configure and result
 * callbacks. The dialog is disposed through using when the call ends, including when a callback
 * throws.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using CommunityToolkit.Diagnostics;
using System.Windows.Forms;

namespace CdsObjectsHelper.Dialogs.Services
{
    /// <summary>
    /// A helper for the common dialogs OpenFileDialog. 
    /// </summary>
    [TypeGuid("3D9B869C-56F8-4A59-9A0B-6B8E17F16A9E")]
    public class ShowOpenFileDialog : IShowOpenFileDialog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShowOpenFileDialog"/> class.
        /// </summary>
        public ShowOpenFileDialog()
            : this(AP.Deps.FrameForm)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowOpenFileDialog"/> class.
        /// </summary>
        public ShowOpenFileDialog(IWinFormWrapper frameForm)
        {
            Guard.IsNotNull(frameForm, nameof(frameForm));
            this.frameForm = frameForm;
        }

        /// <inheritdoc/>
        public DialogResult Execute()
        {
            // Passes a no-op configure step, and the result is ShowDialog's return value.
            return Execute(form => { });
        }

        /// <inheritdoc/>
        public DialogResult Execute(Action<OpenFileDialog> configureForm)
        {
            Guard.IsNotNull(configureForm, nameof(configureForm));

            using (var openFileDialog = new OpenFileDialog())
            {
                configureForm(openFileDialog);
                // Returns what ShowDialog reports, such as OK or Cancel.
                return openFileDialog.ShowDialog((IWin32Window)frameForm);
            }
        }

        /// <inheritdoc/>
        public TResult Execute<TResult>(Func<OpenFileDialog, TResult> handleResult)
        {
            Guard.IsNotNull(handleResult, nameof(handleResult));

            // Reuses the four-argument overload with a no-op configure step.
            return Execute(form => { }, handleResult);
        }

        /// <inheritdoc/>
        public TResult Execute<TResult>(Action<OpenFileDialog> configureForm, Func<OpenFileDialog, TResult> handleResult)
        {
            Guard.IsNotNull(configureForm, nameof(configureForm));
            Guard.IsNotNull(handleResult, nameof(handleResult));

            // This overload discards ShowDialog's return value, so handleResult must judge the
            // outcome from the dialog's own state. It runs before disposal.
            using (var openFileDialog = new OpenFileDialog())
            {
                // configure / convert / filter...
                configureForm(openFileDialog);

                // show
                openFileDialog.ShowDialog((IWin32Window)frameForm);

                // handle results
                return handleResult(openFileDialog);
            }
        }

        /// <summary>
        /// Declared after the methods but assigned once in the constructor, which rejects null.
        /// </summary>
        private readonly IWinFormWrapper frameForm;
    }
}
