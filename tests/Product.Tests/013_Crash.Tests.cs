/*
 * Tests crash reporting: a dialog that saves a bug-report archive, the automatic saving of an
 * exception file, and exception types registered to be shown as a plain message. Static settings
 * on CrashCustom and CrashReport are set in each test. ExceptionPath gets a unique value, so the
 * exception files a test writes can be found in the temp folder and deleted afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Crash;
using Xunit;

namespace Product.Tests
{
	public class CrashTests
	{
		/// <summary>
		/// Supplies the archive's extra files; the project file's text is the project path passed
		/// in, so the archive shows which path the report used.
		/// </summary>
		class ExtraFiles : ICrashExtraFiles
		{
			public readonly string Project = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".project");
			public readonly string Notes = Path.GetTempFileName();

			public IEnumerable<CrashExtraFile> GetExtraFiles(string projectPath)
			{
				File.WriteAllText(this.Project, projectPath);
				File.WriteAllText(this.Notes, "notes");
				return new[] { new CrashExtraFile("Plant.project", this.Project), new CrashExtraFile("Versions.txt", this.Notes) };
			}
		}

		/// <summary>
		/// Throwing and catching gives the exception a stack trace and an inner exception, and both
		/// messages must appear in the exception file.
		/// </summary>
		static Exception Thrown()
		{
			try
			{
				throw new InvalidOperationException("outer failure", new ArgumentException("inner cause"));
			}
			catch (Exception e)
			{
				return e;
			}
		}

		// Returns the archive's entries with their text, the screenshot's length in place of text.
		static Dictionary<string, string> Archive(CrashReport report)
		{
			var zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
			// CreateBugReportArchive is non-public and writes the zip to the given path.
			typeof(CrashReport).GetMethod("CreateBugReportArchive", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(report, new object[] { zip });
			using (var archive = ZipFile.OpenRead(zip))
			{
				var entries = archive.Entries.ToDictionary(e => e.FullName, e => e.FullName.EndsWith(".jpg") ? e.Length.ToString() : new StreamReader(e.Open()).ReadToEnd());
				// The archive is closed before the zip is deleted, because an open archive still
				// holds the file.
				archive.Dispose();
				File.Delete(zip);
				return entries;
			}
		}

		[Fact]
		public void DialogSavePacksReportWithoutProjectUnlessIncluded()
		{
			CrashCustom.ProductName = "TestProduct";
			var extra = new ExtraFiles();
			CrashCustom.CrashExtraFiles = extra;
			CrashReport.ExceptionPath = "Dialog" + Guid.NewGuid().ToString("N");
			using (var report = new CrashReport(Thrown(), "C:/work/Plant.project"))
			using (var dialog = new CrashDialog())
			{
				dialog.SetCrashReport(report);
				dialog.Show();
				Assert.Equal("TestProduct", dialog.Text);
				Assert.Contains("TestProduct", dialog.Controls.Find("_captionLabel", true).Single().Text);
				dialog.Controls.Find("_descriptionTextBox", true).Single().Text = "opened a project";
				((CheckBox)dialog.Controls.Find("_includeProjectFileCheckBox", true).Single()).Checked = false;
				((Button)dialog.Controls.Find("_saveButton", true).Single()).PerformClick();
				// With the box cleared, the archive has no Plant.project entry but still holds
				// Versions.txt, the other extra file.
				Assert.False(dialog.ProjectIncluded);

				var entries = Archive(report);
				Assert.Equal(new[] { "ExceptionFile.txt", "ScreenShot.jpg", "UserDescription.txt", "Versions.txt" }, entries.Keys.OrderBy(k => k));
				Assert.Equal("opened a project", entries["UserDescription.txt"].Trim());
				Assert.Contains("TestProduct Exception File", entries["ExceptionFile.txt"]);
				Assert.Matches("(?s)Message: +outer failure.*Message: +inner cause", entries["ExceptionFile.txt"]);
				Assert.NotEqual("0", entries["ScreenShot.jpg"]);

				// The second argument includes the project; the entry's text is then the path the
				// report was created with.
				report.SetOptions(string.Empty, true);
				Assert.Equal("C:/work/Plant.project", Archive(report)["Plant.project"]);
			}

			// Removes the exception files saved under this ExceptionPath and both extra files.
			foreach (var file in Directory.GetFiles(Path.GetTempPath(), "Exception " + CrashReport.ExceptionPath + " *.txt").Concat(new[] { extra.Project, extra.Notes }))
				File.Delete(file);
		}

		[Fact]
		public void AutoSaveWritesTheExceptionFileOnItsOwn()
		{
			CrashReport.ExceptionPath = "AutoSave" + Guid.NewGuid().ToString("N");
			CrashReport.AutoSaveExceptionFile(Thrown());

			var file = Directory.GetFiles(Path.GetTempPath(), "Exception " + CrashReport.ExceptionPath + " *.txt").Single();
			Assert.Contains("inner cause", File.ReadAllText(file));
			File.Delete(file);
		}

		[Fact]
		public void RegisteredExceptionTypeIsShownAsMessage()
		{
			var messages = new List<string>();
			// Messages are collected in the list, and the second callback returns null.
			HandleExceptions.SetCallbacks(messages.Add, () => null);
			CrashCustom.AddExceptionToShowAsMessage(typeof(UnauthorizedAccessException));

			HandleExceptions.ShowCrashReportDialog(new UnauthorizedAccessException("no access"));

			// Only the exception's own message reaches the message callback.
			Assert.Equal(new[] { "no access" }, messages);
		}
	}
}
