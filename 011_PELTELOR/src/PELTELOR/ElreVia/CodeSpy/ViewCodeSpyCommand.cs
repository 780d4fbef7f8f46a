/*
 * A menu and batch command that opens the code browser view through CommandHelper.OpenCodeSpy. Its
 * name, description and tooltip come from localized strings, and both icons come from one lookup.
 * In batch mode it runs only with no arguments and with an interactive frame.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.CodeSpy.Common;

namespace PELTELOR.ElreVia.CodeSpy
{
    [TypeGuid("{6E10D806-F437-47F8-BCAA-37BC8EDF48AA}")]
    [SuppressMessage("AP.Patterns", "Pat002")]
    public class ViewCodeSpyCommand : IStandardCommand
    {
        /// <summary>
        /// A fixed category id, returned by Category for every instance.
        /// </summary>
        private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
        /// <summary>
        /// Batch words that run this command.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "view", "codespy" };

        /// <summary>
        /// An empty argument list matches ExecuteBatch, which rejects any argument.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// The tooltip is the same localized text as Name.
        /// </summary>
        public string ToolTipText
        {
            get { return this.Name; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Offered in menus but never in context menus.
            return !bContextMenu;
        }

        public bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// Batch run takes no arguments and needs an interactive frame; otherwise it throws the
        /// matching batch exception.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            if (0 < arguments.Length)
            {
                // With two arguments, the exception reports 2 given against 0 allowed.
                throw new BatchTooManyArgumentsException(this.BatchCommand, new int?(arguments.Length), new int?(0));
            }
            // OpenCodeSpy uses the frame, so without one the batch run fails here with a batch
            // error instead.
            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(this.BatchCommand);
            }
            // The returned view, or null when the frame cannot open it, is ignored, so the batch
            // run reports no failure either way.
            CommandHelper.OpenCodeSpy();
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get { return ViewCodeSpyCommand.GUID_VIEWCOMMANDCATEGORY; }
        }

        /// <summary>
        /// Both icon sizes use the same icon.
        /// </summary>
        public Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return Strings.ViewCodeSpyCommand_Description; }
        }

        public string Name
        {
            get { return Strings.ViewCodeSpyCommand_Name; }
        }

        /// <summary>
        /// Utils.GetIcon is called on each access, and LargeIcon goes through this property too.
        /// </summary>
        public Icon SmallIcon
        {
            get { return Utils.GetIcon(Utils.ICON_LANGUAGEMODEL); }
        }

        public string[] BatchCommand
        {
            // The same static array is returned every time and is also what the batch exceptions
            // report.
            get
            {
                return BATCH_COMMAND;
            }
        }
    }
}
