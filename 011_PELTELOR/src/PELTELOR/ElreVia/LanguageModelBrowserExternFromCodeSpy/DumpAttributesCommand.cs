/*
 * Provides a batch command with no arguments that dumps the registered attributes by delegating to
 * CommandHelper.DumpAttributes. It first checks its arguments and then the main frame. Every other
 * member returns a constant: the command is always enabled, visible in every menu, has no icon,
 * and uses its name as its tooltip.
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

    [TypeGuid("{E7A3FEC1-79E3-4917-BC7B-6F4B9B914ECE}")]
    public class DumpAttributesCommand : IStandardCommand
    {
        /// <summary>
        /// Same value as the category fields of DumpAllSignatures and DumpAllCompiledSignatures.
        /// </summary>
        private static readonly Guid GUID_BUILDCOMMANDCATEGORY = new Guid("{414200CE-C35B-4217-93A1-2D86F73732B0}");
        private static readonly string[] BATCH_COMMAND = new string[] { "build", "dump-attributes" };

        #region IStandardCommand Members

        /// <summary>
        /// Creates the batch arguments of the command.
        /// </summary>
        /// <returns>Files which should be processed by the command.</returns>
        public string[] CreateBatchArguments()
        {
            // The argument list is always empty, which is the only count ExecuteBatch accepts.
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
            get { return "Dump Attributes"; }
        }

        public string Description
        {
            get { return "Copies a list of all registered attributes to the clipboard"; }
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
            // There is no project or application condition: the command is enabled even with
            // nothing open.
            get { return true; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Visible in context menus as well, unlike commands whose IsVisible returns
            // !bContextMenu.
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

            // Any argument count other than zero throws, with the expected count of 0 passed to
            // the exception.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			// This check runs after the argument checks, so a wrong count is reported even without
			// a frame. A batch run without the main frame gets BatchInteractiveException.
			if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(BatchCommand);

            // Listing the attributes and delivering the result are left entirely to CommandHelper.
            CommandHelper.DumpAttributes();
        }
        #endregion
    }
}
