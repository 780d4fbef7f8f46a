namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
    using System;
    using System.Drawing;

    using PELTELOR.ElreVia.CodeSpy;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This command opens the Language Model Browser.
    /// </summary>
    [TypeGuid("{4B23BD72-348D-4A51-A33D-145F09AAA693}")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002")]
    public class ViewLMBrowserCommand : IStandardCommand
    {
        /// <summary>
        /// Category Guid of the view group, unlike the build category used by the project commands.
        /// </summary>
        private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
		/// <summary>
		/// Batch path by which a batch file opens the browser.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "view", "language-model-browser" };

        #region ICommand Members
        /// <summary>
        /// Creates the batch arguments of the command.
        /// </summary>
        /// <returns>Files which should be processed by the command.</returns>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

		/// <summary>
		/// Gets the command string to indicate tooltip text in the UI. 
		/// </summary>
		/// <returns>Tooltip text of he command.</returns>
		public string ToolTipText
		{
			get { return Name; }
		}

		/// <summary>
		/// Evaluates the visibility of the command.
		/// </summary>
		/// <param name="bContextMenu">true if command comes from context menu.</param>
		/// <returns>Returns an indicator telling if the command can be executed in the current context.</returns>
		public bool IsVisible(bool bContextMenu)
		{
			// Offered only outside context menus.
			return !bContextMenu;
		}

		/// <summary>
		/// Determines if this command is available in the current user interface context.
		/// Gets an indicator telling if the command is currently available.
		/// </summary>
		/// <returns>Returns true if the command can be executed.</returns>
		/// <include file='doc\CommandView.uex' path='docs/doc[@for="CommandView.Enabled"]/*' />
		public bool Enabled
		{
			// Always enabled; opening needs no active application.
			get { return true; }
		}

		/// <summary>
		/// Executes the command with given attributes.
		/// </summary>
		/// <param name="arguments">Arguments for the command.</param>
		/// <exception cref="ArgumentNullException"><paramref name="arguments"/> is <see langword="null"/>.</exception>
		/// <exception cref="BatchTooManyArgumentsException"><paramref name="arguments"/> contains surplus elements.</exception>
		/// <exception cref="BatchInteractiveException">A modal dialog is would be shown.</exception>
		/// <remarks>This method is called by executing a batch file in ElreVia.</remarks>
		public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			// With no main frame, as in a headless batch run, the browser window cannot open, so
			// the call fails instead of proceeding.
			if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(BatchCommand);

            // Called only after all three checks pass.
            CommandHelper.OpenLMBrowser();
        }

		/// <summary>
		/// Called when the command has been added to the user interface.
		/// </summary>
		public void AddedToUI()
		{

		}
        #region ICommand Members

        /// <summary>
        /// Called when the command has been removed from the user interface.
        /// </summary>
        public void RemovedFromUI()
        {
        }

        #endregion
        #endregion

        #region IStandardCommand Members

        /// <summary>
        /// Gets the guid of the command group which the command bitmap is stored under.
        /// </summary>
        public Guid Category
        {
			get { return GUID_VIEWCOMMANDCATEGORY; }
        }

        /// <summary>
        /// Gets the large icon of the command. 
        /// </summary>
        /// <returns>Large icon of the command.</returns>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }
        /// <summary>
        /// Gets the command comment. 
        /// </summary>
        /// <returns>Comment of the command.</returns>
        public string Description { get { return "show language model browser: this is a PELTELOR debugging instrument"; } }
        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        /// <returns>Name of the command.</returns>
        public string Name
        {
            get { return "Language Model Browser (from CodeSpy plugin)"; }
        }

        /// <summary>
        /// Gets the command to indicate small icon in the UI. 
        /// </summary>
        /// <returns>Small icon of the command.</returns>
        public Icon SmallIcon
        {
            get
            {
                // The icon comes from an embedded resource found via this type's assembly.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.CodeSpy.Resources.LanguageModel.ico");
            }
        }

        /// <summary>
        /// Returns command path and name string
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }
        #endregion
    }
}
