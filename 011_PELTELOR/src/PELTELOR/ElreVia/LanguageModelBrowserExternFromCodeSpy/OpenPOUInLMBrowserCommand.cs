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
    using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.MethodObject;
    using PELTELOR.ElreVia.InterfaceObject;
    using PELTELOR.ElreVia.GVLObject;


    /// <summary>
    /// Opens the selected object of the project in the language model browser.
    /// </summary>
	[TypeGuid("{9529DD18-488B-4DA2-87EB-E2ACC3F3FB1D}")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002")]
	public partial class OpenPOUInLMBrowserCommand : IStandardCommand
    {
		/// <summary>
		/// Batch path for opening the selected object in the browser.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "project", "openpouinlmbrowser" };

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
        /// Shown in menus and context menus alike; Enabled decides whether it runs.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return true;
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
			get { return "open a pou from the project in the language model browser"; }
		}

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        /// <returns>Name of the command.</returns>
        /// <include file='doc\CommandView.uex' path='docs/doc[@for="CommandView.Name"]/*' />
		public string Name
        {
			get { return "TODO: OPEN POU IN LM Browser"; }
        }

        /// <summary>
        /// Determines if this command is available in the current user interface context.
        /// Gets an indicator telling if the command is currently available.
        /// </summary>
        /// <returns>Returns true if the command can be executed.</returns>
        /// <include file='doc\CommandView.uex' path='docs/doc[@for="CommandView.Enabled"]/*' />
        public bool Enabled
        {
			get
			{
				IProject po = APEnvironment.Engine.Projects.PrimaryProject;
				// Enabled only with exactly one object selected in the project tree.
				if (po != null &&
					po.SelectedSVNodes != null && po.SelectedSVNodes.Length == 1)
				{
					ISVNode svNode = po.SelectedSVNodes[0];
					IMetaObjectStub sigName = APEnvironment.ObjectMgr.GetMetaObjectStub(svNode.ProjectHandle, svNode.ObjectGuid);
					// A missing stub is only asserted; in release builds the next line throws a
					// NullReferenceException from this getter.
					Debug.Assert(sigName != null);
					Type metaObjectType = sigName.ObjectType;
					Debug.Assert(metaObjectType != null);
					// POUs, methods, interfaces and global variable lists are the only kinds the
					// browser can open this way.
					return typeof(IPOUObject).IsAssignableFrom(metaObjectType) ||
						   typeof(IPOUMethodObject).IsAssignableFrom(metaObjectType) ||
						   typeof(IInterfaceObject).IsAssignableFrom(metaObjectType) ||
						   typeof(IGVLObject).IsAssignableFrom(metaObjectType);
				}
				return false; 
			}
        }

        /// <summary>
        /// Executes the command with given attributes.
        /// </summary>
        /// <param name="arguments">Arguments for the command.</param>
        /// <remarks>This method is called by executing a batch file in ElreVia.</remarks>
		public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

			// Opening a window needs the main frame; without it the exception reaches the
			// caller.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			IProject po = APEnvironment.Engine.Projects.PrimaryProject;
			Debug.Assert(po != null);

			// The selection rule of Enabled is only asserted here; a changed selection
			// throws and is passed on to the caller.
			Debug.Assert(po.SelectedSVNodes != null && po.SelectedSVNodes.Length == 1);
			CommandHelper.OpenPOUInLMBrowser(po.SelectedSVNodes[0].ObjectGuid);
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
			// Grouped with object commands, not the build category.
			get { return CommandHelper.ObjectCommandCategory; }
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
