using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace MasterTool
{
    /// <summary>
    /// A splash screen that shows the progress and the licence of the product while it starts.
    /// </summary>
    public interface ISplash
    {
        Form Form { get; }

        void SetStatusInfo(string currentJob, int completedJobs, int totalJobs);

        void SetLicenseInfo(string model, string version, string companyName, string serialNumber, string validUntil);

        void SetLicenseInfo(string model, string version);
    }

    /// <summary>
    /// Creates the splash screen of a product.
    /// </summary>
    public interface ISplashFactory
    {
        ISplash CreateSplash();
    }

    /// <summary>
    /// Shows the splash screen set up by <see cref="Program.SetUserInterface"/> on the UI thread;
    /// other threads reach it through Invoke. Without a shown splash every call does nothing.
    /// </summary>
    internal static class Splasher
    {
        static ISplash _splash;

        internal static SplashSetup SplashSetup { get; set; }

        public static void Show(CultureInfo culture)
        {
            var uiCulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = culture;
            try
            {
                _splash = SplashSetup.Factory.CreateSplash();
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }

            _splash.Form.Icon = SplashSetup.Icon;
            _splash.Form.Text = SplashSetup.Title;
            _splash.Form.Show();
            Application.DoEvents();
        }

        public static void SetStatusInfo(string currentJob, int completedJobs, int totalJobs)
        {
            Run(splash => splash.SetStatusInfo(currentJob, completedJobs, totalJobs));
        }

        public static void SetLicenseInfo(string model, string version, string companyName, string serialNumber, string validUntil)
        {
            Run(splash => splash.SetLicenseInfo(model, version, companyName, serialNumber, validUntil));
        }

        public static void SetLicenseInfo(string model, string version)
        {
            Run(splash => splash.SetLicenseInfo(model, version));
        }

        public static void Close()
        {
            Run(splash => splash.Form.Close());
            _splash = null;
        }

        static void Run(System.Action<ISplash> action)
        {
            var splash = _splash;
            if (splash == null || splash.Form.IsDisposed)
                return;

            if (splash.Form.InvokeRequired)
                splash.Form.Invoke(action, splash);
            else
                action(splash);
        }
    }
}
