namespace Crash
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Reflection;
    using System.Collections.Generic;
    using System.IO;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Text;
    using System.Windows.Forms;
    using System.Linq;
    using System.Security.Permissions;
    using Microsoft.Deployment.Compression;
    using Microsoft.Deployment.Compression.Zip;

    /// <summary>
    /// The CrashReport contains the extra information being created to
    /// process the crash handling in the end.
    /// </summary>
    public class CrashReport : IDisposable
    {
        /// <summary>
        /// Walk the exception chain, getting information from each
        /// exception in the chain.
        /// </summary>
        /// <remarks>
        /// Unless you know better, the first element in the chain is the main
        /// exception, and everything afterwards is extra information on why it occurred.
        ///
        /// .ChainToString() does something similar, but it didn't seem to demarcate the
        /// separate exceptions. Actually, it doesn't seem to be able to handle the first element the way
        /// I thought it would. Oh well.
        /// </remarks>
        /// <param name="writer">TextWriter for adding text</param>
        /// <param name="exception">The exception being reported on</param>
        private static void WriteException(StreamWriter writer, Exception exception)
        {
            // Picks the phrasing by count. Only the many-message uses {0}, which is filled with
            // the count later.
            static string SelectMessage(int count, string noMessage, string oneMessage, string manyMessage)
            {
                return count switch
                {
                    0 => noMessage,
                    1 => oneMessage,
                    _ => manyMessage,
                };
            }

            // Writes every level of the InnerException chain in full, outermost first, each
            // followed by a blank line.
            while (exception != null)
            {
                writer.Write(GetExceptionInfo(exception));

                // If this is a ReflectionTypeLoadException, then there will be loader exceptions.
                if (exception is ReflectionTypeLoadException rtle)
                {
                    // LoaderExceptions can be null, which is treated as an empty array so the "No
                    // loader exception" line is still written.
                    Exception[] exceptions = rtle.LoaderExceptions ?? Array.Empty<Exception>();

                    var message = SelectMessage(
                        exceptions.Length,
                        "No loader exception to show.",
                        "There is one loader exception to show.",
                        "There are {0} loaders exceptions to show.");

                    // For 3 loader exceptions this gives "There are 3 loaders exceptions to
                    // show."; the one and none texts ignore the argument.
                    var text = string.Format(CultureInfo.InvariantCulture, message, exceptions.Length);

                    writer.WriteLine();
                    writer.WriteLine(text);
                    writer.WriteLine();

                    // Recursion: each loader exception is written with its own inner chain. A null
                    // entry gets only its header line, because the loop in WriteException stops at
                    // null.
                    PrintExceptions(writer, exceptions);
                }

                writer.WriteLine();
                exception = exception.InnerException;
            }
        }

        private static void PrintExceptions(StreamWriter writer, Exception[] exceptions)
        {
            foreach (int index in Enumerable.Range(0, exceptions.Length))
            {
                Exception exception = exceptions[index];

                // The counter is 1-based, so the second of three is written as "Exception 2/3".
                writer.WriteLine("Exception {0}/{1}", index + 1, exceptions.Length);
                WriteException(writer, exception);
            }
        }

        /// <summary>
        /// Gets string with Exception information.
        /// </summary>
        /// <param name="ex">Exception to describe.</param>
        /// <returns>String with stack trace and other information.</returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        private static string GetExceptionInfo(Exception ex)
        {
            // StackTrace is null for an exception that was never thrown, leaving the stack section
            // empty.
            string stack = string.Empty;

            if (ex.StackTrace != null)
            {
                // Trim strips the first frame's leading indent, and the three spaces put it back
                // in line with the following frames.
                stack = "   " + ex.StackTrace.Trim();
            }

            StringBuilder buf = new StringBuilder();
            // The assembly-qualified name includes the assembly version, so the log shows which
            // build the type came from.
            buf.AppendFormat("Type:       {0}" + Environment.NewLine, ex.GetType().AssemblyQualifiedName);
            buf.AppendFormat("Message:    {0}" + Environment.NewLine, ex.Message);
            buf.AppendFormat("Source:     {0}" + Environment.NewLine, ex.Source);
            buf.AppendFormat("Stack trace:" + Environment.NewLine + "{0}" + Environment.NewLine, stack);

            return buf.ToString();
        }

        /// <summary>
        /// Matches the extension case-insensitively, so "Plan.PROJECT" counts as a project archive.
        /// </summary>
        private static bool IsProjectArchive(string path)
        {
            return string.Equals(
                Path.GetExtension(path),
                ".project", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Static, so it is shared by all reports and goes into every auto-saved file name.
        /// </summary>
        private static string _exceptionFilePath = string.Empty;

        // Hold file references for the files to include
        private CrashExtraFile _exceptionFileName;
        private CrashExtraFile _screenshotFile;
        private bool _includeProject;

        // A description of the user
        private string _userDescription = string.Empty;
        private List<CrashExtraFile> _extraFiles = new ();

        /// <summary>
        /// Initializes a new instance of the <see cref="CrashReport"/> class.
        /// </summary>
        /// <param name="exception">The exception being reported on.</param>
        /// <param name="projectPath">Path to the current project file being edited.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public CrashReport(Exception exception, string projectPath)
        {
            // The exception file is auto-saved before the temp file and screenshot are created, so
            // a log exists even if those later steps throw.
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            // Save the exception - just to be safe
            AutoSaveExceptionFile(exception);

            // Create a temp file to hold the exception information
            this._exceptionFileName = CreateExceptionFile(exception, Path.GetTempFileName());

            // Get screenshot
            this._screenshotFile = CreateScreenshotFile();

            // With no extra-file provider, the report simply has no extra files. Project files are
            // filtered later, when the archive is built.
            foreach (CrashExtraFile crashFile in CrashCustom.CrashExtraFiles?.GetExtraFiles(projectPath) ?? Enumerable.Empty<CrashExtraFile>())
            {
                this._extraFiles.Add(crashFile);
            }
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="CrashReport"/> class.
        /// </summary>
        ~CrashReport()
        {
            // Dispose(false) deletes nothing, so the temp files are removed only when Dispose is
            // called explicitly.
            this.Dispose(false);
        }

        /// <summary>
        /// Gets or sets the default filepath for the exception txt file.
        /// </summary>
        public static string ExceptionPath
        {
            get
            {
                return _exceptionFilePath;
            }
            set
            {
                _exceptionFilePath = value;
            }
        }

        /// <summary>
        /// AutoSave exception file 
        /// </summary>
        /// <param name="ex">exception</param>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        public static void AutoSaveExceptionFile(Exception ex)
        {
            // Produces "<temp>Exception <ExceptionPath> yyyyMMdd HHmmss.txt". Two saves within the
            // same second with the same ExceptionPath write to the same name, and the later one
            // overwrites the earlier.
            CreateExceptionFile(
                ex, 
                string.Format(
                    "{0}{1} {2} {3:yyyyMMdd HHmmss}.txt",
                    Path.GetTempPath(),
                    "Exception",
                    ExceptionPath, 
                    DateTime.Now));
        }

        /// <summary>
        /// Create a temporary file for the exception dump. That file is removed when the report is disposed.
        /// </summary>
        /// <param name="ex">The exception being reported on.</param>
        /// <param name="path">Path to the file to create.</param>
        /// <param name="extraFile">Extra text written below the header.</param>
        /// <returns>Returns a type containing extra file that is the the temp filename.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        public static CrashExtraFile CreateExceptionFile(Exception ex, string path, string extraFile = "")
        {
            StreamWriter writer = null;

            // The finally block closes the writer even when writing throws. The exception still
            // propagates and may leave a partly written file.
            try
            {
                // Open file, set it to be creating a new file if it doesn't exist
                writer = File.CreateText(path);
                writer.WriteLine("--------------------------------------------------------------------------------");
                // A non-empty extraFile switches the header to "Command Exception File:" and is
                // written below it.
                writer.WriteLine(" " + CrashCustom.ProductName + (string.IsNullOrEmpty(extraFile) ? " Exception File " : "Command Exception File:"));
                writer.WriteLine(" Created at: {0} ", DateTime.Now.ToLongDateString());
                writer.WriteLine("--------------------------------------------------------------------------------");
                writer.WriteLine(extraFile);
                writer.WriteLine("--------------------------------------------------------------------------------");
                WriteException(writer, ex);
                // The archive entry name is always ExceptionFile.txt, whatever the path on disk.
                return new CrashExtraFile("ExceptionFile.txt", path);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Sets the options the users chooses in the dialog
        /// </summary>
        /// <param name="userDescription">The User description.</param>
        /// <param name="includeProject">If set to <c>true</c> [include project].</param>
        public void SetOptions(string userDescription, bool includeProject)
        {
            // Null is rejected, while an empty description is allowed and produces an empty
            // UserDescription.txt.
            if (userDescription == null)
            {
                throw new ArgumentNullException(nameof(userDescription));
            }
            
            this._userDescription = userDescription;
            this._includeProject = includeProject;
        }

        /// <summary>
        /// Process the current data and save it in a zipfile if the user has chosen so.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exception catching is appropriate here")]
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public void Process()
        {
            // Errors from the dialog or from packing are shown as a message and do not propagate
            // out of the crash handling.
            try
            {
                this.Save();
            }
            catch (Exception e)
            {
                HandleExceptions.ShowErrorMessage(e.Message);
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc />
        protected virtual void Dispose(bool disposing)
        {
            // Get rid of files created by this temporary file. If they don't exist,
            // then they don't matter.
            if (disposing)
            {
                // Only the exception and screenshot temp files are deleted here. Extra files are
                // left in place.
                if (File.Exists(this._exceptionFileName.File))
                {
                    File.Delete(this._exceptionFileName.File);
                }

                if (File.Exists(this._screenshotFile.File))
                {
                    File.Delete(this._screenshotFile.File);
                }
            }
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        private static CrashExtraFile CreateScreenshotFile()
        {
            // GetTempFileName already creates an empty .tmp file, which the JPEG overwrites. The
            // .jpg extension comes only from the archive entry name.
            string path = Path.GetTempFileName();

            // Captures only the primary screen. Copying from Point.Empty works because the primary
            // screen's bounds start at the origin.
            using (Bitmap screenshot = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height))
            {
                using (Graphics screenScrape = Graphics.FromImage(screenshot))
                {
                    screenScrape.CopyFromScreen(
                        Point.Empty,
                        Point.Empty,
                        Screen.PrimaryScreen.Bounds.Size);
                }

                screenshot.Save(path, ImageFormat.Jpeg);
            }

            return new CrashExtraFile("ScreenShot.jpg", path);
        }

        /// <summary>
        /// Opens a save dialog so the user can choose to save the crash report.
        /// </summary>
        private void Save()
        {
            using (SaveFileDialog saveDialog = new SaveFileDialog())
            {
                saveDialog.Title = Strings.SaveDialogTitle;
                saveDialog.DefaultExt = ".zip";
                // In the filter resource, {0} is replaced by *.zip and {1} by *.*.
                saveDialog.Filter = string.Format(
                    CultureInfo.InvariantCulture,
                    Strings.SaveDialogFilter,
                    "*.zip",
                    "*.*");
                // Cancelling the dialog writes no archive.
                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    // Save file for emailing
                    this.CreateBugReportArchive(saveDialog.FileName);
                }
            }
        }

        /// <summary>
        /// Creates the bug report archive.
        /// </summary>
        /// <param name="fileName">Path to the file to create.</param>
        /// <returns>The archive file name.</returns>
        private string CreateBugReportArchive(string fileName)
        {
            // Parallel lists: entry i is packed from sourceList[i] under nameList[i], so items
            // must always be added in pairs.
            List<string> sourceList = new ();
            List<string> nameList = new ();

            // We always include UserDescription
            string userDescriptionFileName = Path.GetTempFileName();
            // The file is created even for an empty description, so UserDescription.txt is always
            // in the archive.
            using (TextWriter file = File.CreateText(userDescriptionFileName))
            {
                if (!string.IsNullOrEmpty(this._userDescription))
                {
                    // Save the user information
                    file.WriteLine(this._userDescription);
                }
            }

            sourceList.Add(userDescriptionFileName);
            nameList.Add("UserDescription.txt");

            // Always add the exception file and screenshot to the bug report.
            sourceList.Add(this._exceptionFileName.File);
            nameList.Add(this._exceptionFileName.FileName);
            sourceList.Add(_screenshotFile.File);
            nameList.Add(_screenshotFile.FileName);

            // Add extra files that were provided to the bug report if needed.
            if (this._includeProject)
            {
                foreach (CrashExtraFile crashFile in this._extraFiles)
                {
                    sourceList.Add(crashFile.File);
                    nameList.Add(crashFile.FileName);
                }
            }
            else
            {
                // Without the project option, extra files are still packed, except those with a
                // .project extension.
                foreach (CrashExtraFile crashFile in this._extraFiles)
                {
                    if (!IsProjectArchive(crashFile.File))
                    {
                        sourceList.Add(crashFile.File);
                        nameList.Add(crashFile.FileName);
                    }
                }
            }

            // Pack it up!
            new ZipInfo(fileName).PackFiles(null, sourceList, nameList);

            return fileName;
        }
    }
}
