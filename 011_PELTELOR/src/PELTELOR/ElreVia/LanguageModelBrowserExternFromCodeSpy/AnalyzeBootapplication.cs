namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.CodeSpy;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;

	/// <summary>
	/// Analyzes a boot application file picked by the user or named in a batch file.
	/// </summary>
	[TypeGuid("{E00BA43A-36A9-4911-8BB5-2027C270C7D4}")]
	public class AnalyzeBootapplication : IStandardCommand
	{
		private static readonly Guid GUID_BUILDCOMMANDCATEGORY = new Guid("{414200CE-C35B-4217-93A1-2D86F73732B0}");
		private static readonly string[] BATCH_COMMAND = new string[] {"build", "analyze-bootapp"};

		#region IStandardCommand Members

		/// <summary>
		/// Asks for the boot application file to analyze.
		/// </summary>
		/// <returns>Files which should be processed by the command.</returns>
		public string[] CreateBatchArguments()
		{
			// Stays empty when the dialog is cancelled; the empty path is still passed on as the
			// one argument.
			string appPath = "";
			OpenFileDialog fodDlg = new OpenFileDialog();

			fodDlg.Filter = "boot applications (*.app)|*.app|All files (*.*)|*.*";
			fodDlg.FilterIndex = 1;
			// Keeps the dialog from changing the process's current directory.
			fodDlg.RestoreDirectory = true;

			if (fodDlg.ShowDialog() == DialogResult.OK)
				appPath = fodDlg.FileName;

			return new string[] { appPath };
		}

		/// <summary>
		/// Called when the command has been added to the user interface.
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// Called when the command has been removed from the user interface.
		/// </summary>
		public void RemovedFromUI()
		{
		}

		#endregion

		#region IStandardCommand Members
		/// <summary>
		/// Returns command Guid for Build group
		/// </summary>
		public Guid Category
		{
			get { return GUID_BUILDCOMMANDCATEGORY; }
		}

		public string Name
		{
			get { return "Analyze boot application"; }
		}

		public string Description
		{
			get { return "Display information of a boot application"; }
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public bool Enabled
		{
			get { return true; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

			// Exactly one argument, the file path, is required; fewer and more each raise their
			// own exception.
			if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);

			if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);

			// The path is passed as given, with no existence check here.
			CommandHelper.AnalyzeBootApp(arguments[0]);
		}
    #endregion
	}
}
