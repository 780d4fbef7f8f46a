/*
 * Provides a batch command with no arguments that, once its arguments and the main frame have been
 * checked, hands the whole signature dump to CommandHelper.DumpAllSignatures. Every other member
 * returns a constant, so the command is always enabled, shown in menus and context menus alike,
 * and has no icon.
 */
namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
    using System;
    using System.Drawing;
    using PELTELOR.ElreVia.CodeSpy;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Utilities;

    [TypeGuid("{59F0A7A6-7664-481C-AEAD-345001A573D5}")]
    public class DumpAllSignatures : IStandardCommand
    {
        /// <summary>
        /// Same value as the category fields of the other two dump commands, so they report one
        /// category.
        /// </summary>
        private static readonly Guid GUID_BUILDCOMMANDCATEGORY = new Guid("{414200CE-C35B-4217-93A1-2D86F73732B0}");
        private static readonly string[] BATCH_COMMAND = new string[] { "build", "dump-signatures" };

		#region IStandardCommand Members

		/// <summary>
		/// Creates the batch arguments of the command.
		/// </summary>
		/// <returns>Files which should be processed by the command.</returns>
		public string[] CreateBatchArguments()
		{
			// Always empty, matching the zero-argument rule that ExecuteBatch enforces.
			return new string[0];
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
            get { return "Dump Signatures"; }
        }

        public string Description
        {
            get { return "Copies the contents of all signatures to the clipboard"; }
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
            // Shown in context menus as well as ordinary menus.
            return true;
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

            // Any nonzero count is rejected; the exception gets the batch path and the expected
            // count of 0.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			// The argument checks come first, so a wrong count is reported even when there is no
			// main frame. Without a frame the command throws instead of dumping.
			if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(BatchCommand);

            // All the work is left to CommandHelper, including where the output goes; this method
            // makes no project or application check of its own.
            CommandHelper.DumpAllSignatures();
        }
        #endregion
    }
}
