namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
	using System;
	using System.ComponentModel;
	using System.Drawing;

	using PELTELOR.ElreVia.CodeSpy;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;

    /// <summary>
    /// Toggles the update of the current position while the application is running.
    /// </summary>
	[TypeGuid("{E1786A43-66D9-4333-ABF9-E13A498A55A2}")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002")]
    public class ShowCurrentStatementChangedCommand : IToggleCommand
    {
		/// <summary>
		/// The batch path is specific to this command, so batch lookup by path alone finds it.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "online", "showcurrentstatementchanged" };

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
            // Toggling takes no input, so a batch run replays the command with no arguments.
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
            // No separate large icon exists; both sizes share the small one, which is null here.
            get { return SmallIcon; }
        }

		/// <summary>
		/// Comment of the command. 
		/// </summary>
		public string Description
		{
			get { return "Show current statement change"; }
		}

        /// <summary>
        /// Evaluates the visibility of the command.
        /// </summary>
        /// <param name="bContextMenu">true if command comes from context menu.</param>
        /// <returns>Returns an indicator telling if the command can be executed in the current context.</returns>
		public bool IsVisible(bool bContextMenu)
        {
            // Shown only in menus and toolbars, never in a context menu.
            return !bContextMenu;
        }

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        /// <returns>Name of the command.</returns>
        /// <include file='doc\CommandView.uex' path='docs/doc[@for="CommandView.Name"]/*' />
		public string Name
        {
			get { return "Show current statement chnage"; }
        }

        /// <summary>
        /// Determines if this command is available in the current user interface context.
        /// Gets an indicator telling if the command is currently available.
        /// </summary>
        /// <returns>Returns true if the command can be executed.</returns>
        /// <include file='doc\CommandView.uex' path='docs/doc[@for="CommandView.Enabled"]/*' />
        public bool Enabled
        {
            // A Guid.Empty active application means no application is active, so the command is
            // greyed out.
            get { return CommandHelper.ActiveApplicationGuid != Guid.Empty; }
        }

        /// <summary>
        /// Executes the command with given attributes.
        /// </summary>
        /// <param name="arguments">Arguments for the command.</param>
        /// <remarks>This method is called by executing a batch file in ElreVia.</remarks>
		public void ExecuteBatch(string[] arguments)
        {
			// The cast yields null when no online application exists or it does not implement
			// IOnlineApplication19; the command then does nothing, so arguments are never checked.
			IOnlineApplication19 onlineApplication = APEnvironment.OnlineMgr.GetApplication(CommandHelper.ActiveApplicationGuid) as IOnlineApplication19;
            if (onlineApplication != null)
            {
                // Flips the flag each call; two runs restore the prior state, and Checked reads
                // the same flag back.
                onlineApplication.DoUpDateCurrentPositionInRunState = !onlineApplication.DoUpDateCurrentPositionInRunState; 
            }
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

        #region IToggleCommand Members

        /// <summary>
        /// Gets a value indicating if the command should use a radio-box or a check-box control
        /// on the user interface.
        /// </summary>
        /// <returns>The value of this property is <see langword="false"/> if the command
        /// should use a check-box to indicate the checked state; otherwise <see langword="true"/>
        /// to indicate a radio-box.
        /// </returns>
        public bool RadioCheck
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the checked state.
        /// </summary>
        /// <returns>Returns <see langword="true"/> if the checkbox shall be checked for
        /// this command, otherwise <see langword="false"/>.
        /// Note that the checked state has to be updated in the <see cref="ExecuteBatch"/>.
        /// </returns>
        public bool Checked
        {
            get
            {
				IOnlineApplication19 onlineApplication = APEnvironment.OnlineMgr.GetApplication(CommandHelper.ActiveApplicationGuid) as IOnlineApplication19;
                // Unchecked whenever the online application cannot be obtained, matching the no-op
                // in ExecuteBatch.
                return onlineApplication != null && onlineApplication.DoUpDateCurrentPositionInRunState;
            }
        }

        #endregion
    }
}
