namespace Crash
{
    using System;
    using System.Security.Permissions;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Shows errors and crash reports; the product sets its callbacks at start-up.
    /// </summary>
    public static class HandleExceptions
    {
        private static Action<string> _showErrorMessageCallback;
        private static Func<string> _projectPathCallback;

        /// <summary>
        /// Sets how error messages are shown and where the current project's path comes from.
        /// </summary>
        public static void SetCallbacks(Action<string> showErrorMessageCallback, Func<string> projectPathCallback)
        {
            _showErrorMessageCallback = showErrorMessageCallback;
            _projectPathCallback = projectPathCallback;
        }

        /// <summary>
        /// Shows the message through the callback, or in a message box when none is set.
        /// </summary>
        public static void ShowErrorMessage(string message)
        {
            if (_showErrorMessageCallback != null)
            {
                _showErrorMessageCallback(message);
            }
            else
            {
                MessageBox.Show(message, CrashCustom.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Routes the exceptions that nothing catches, on the UI thread and on other threads, to
        /// the crash dialog.
        /// </summary>
        public static void BindUnhandleExceptionsEvents()
        {
            Application.ThreadException += OnThreadException;
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
        }

        /// <summary>
        /// Shows a registered exception type as a message; any other exception gets the crash
        /// dialog, whose report is saved on Save, and the product restarts when the user asks so.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public static void ShowCrashReportDialog(Exception exception)
        {
            if (exception == null)
            {
                return;
            }

            if (CrashCustom.IsExceptionToShowAsMessage(exception))
            {
                ShowErrorMessage(exception.Message);
                return;
            }

            using (CrashReport crashReport = new CrashReport(exception, _projectPathCallback?.Invoke()))
            using (CrashDialog dialog = new CrashDialog())
            {
                dialog.SetCrashReport(crashReport);
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    crashReport.Process();
                }

                if (dialog.Restart && !string.IsNullOrEmpty(CrashCustom.ApplicationPath))
                {
                    System.Diagnostics.Process.Start(CrashCustom.ApplicationPath);
                    Application.Exit();
                }
            }
        }

        private static void OnThreadException(object sender, ThreadExceptionEventArgs e)
            => ShowCrashReportDialog(e.Exception);

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
            => ShowCrashReportDialog(e.ExceptionObject as Exception);
    }
}
