namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;

	using PELTELOR.ElreVia.CodeSpy;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Checks all objects of the active application.
    /// </summary>
	[TypeGuid("{DD773E94-B6B2-4E2E-81F2-C5089B234DFA}")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002")]
	public class CheckAllObjectsInActiveApplicationCommand : IStandardCommand
    {
		/// <summary>
		/// Batch path that selects this command in a batch file.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "project", "checkallobjects" };

        #region ICommand Members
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

        /// <summary>
        /// Creates the batch arguments of the command.
        /// </summary>
        /// <returns>An empty argument list.</returns>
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
        /// Gets the large icon of the command. 
        /// </summary>
        /// <returns>Large Icon of the command.</returns>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

		/// <summary>
		/// Comment of the command. 
		/// </summary>
		public string Description
		{
			get { return "checks all objects in an application"; }
		}

        /// <summary>
        /// Evaluates the visibility of the command.
        /// </summary>
        /// <param name="bContextMenu">true if command comes from context menu.</param>
        /// <returns>Returns an indicator telling if the command can be executed in the current context.</returns>
		public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        /// <returns>Name of the command.</returns>
        /// <include file='doc\CommandView.uex' path='docs/doc[@for="CommandView.Name"]/*' />
		public string Name
        {
			get { return "TODO: CHECK ALL OBJECTS"; }
        }

        /// <summary>
        /// Determines if this command is available in the current user interface context.
        /// Gets an indicator telling if the command is currently available.
        /// </summary>
        /// <returns>Returns true if the command can be executed.</returns>
        /// <include file='doc\CommandView.uex' path='docs/doc[@for="CommandView.Enabled"]/*' />
        public bool Enabled
        {
			// Disabled without an active application, so the UI cannot start a check on
			// Guid.Empty.
			get { return CommandHelper.ActiveApplicationGuid != Guid.Empty; }
        }

        /// <summary>
        /// Executes the command with given attributes.
        /// </summary>
        /// <param name="arguments">Arguments for the command.</param>
        /// <remarks>This method is called by executing a batch file in ElreVia.</remarks>
		public void ExecuteBatch(string[] arguments)
        {
            // Argument errors and any failure from CheckAll reach the batch caller.
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

            // Checked only in debug builds; release builds go on to CheckAll regardless.
            Debug.Assert(CommandHelper.ApplicationName != CommandHelper.NoActiveApplication);

			CommandHelper.CheckAll(CommandHelper.ActiveApplicationGuid);
        }

        #endregion
        
        /// <summary>
        /// Gets the command to indicate small icon in the UI. 
        /// </summary>
        /// <returns>Small icon of the command.</returns>
        /// <include file='doc\ToggleCommand.uex' path='docs/doc[@for="ToggleCommand.SmallIcon"]/*' />
        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        #region IStandardCommand Members
        /// <summary>
        /// Gets the guid of the command group which the command bitmap is stored under.
        /// </summary>
        public Guid Category
        {
            get { return CommandHelper.BuildCommandCategory; }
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
