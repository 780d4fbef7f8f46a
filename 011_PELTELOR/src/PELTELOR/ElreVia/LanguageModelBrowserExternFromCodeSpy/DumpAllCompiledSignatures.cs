/*
 * Writes the compiled signatures of the primary project's active application to a text file next
 * to the project file, as a batch command that takes no arguments. ExecuteBatch checks the
 * arguments and the main frame, and stops quietly when no project is open. It then calls
 * WriteList, which asks the language model manager for the active application's compile context.
 * WriteList builds one line per signature that is neither generated nor a stub, and writes the
 * whole list in a single call at the end.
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
    using System.IO;
    using PELTELOR.ElreVia.Utilities;

    [TypeGuid("{95C807C7-6172-4846-901A-9FA7C510217A}")]
    public class DumpAllCompiledSignatures : IStandardCommand
    {
        /// <summary>
        /// Holds the same value as the category fields of DumpAllSignatures and
        /// DumpAttributesCommand, so all three report one category.
        /// </summary>
        private static readonly Guid GUID_BUILDCOMMANDCATEGORY = new Guid("{414200CE-C35B-4217-93A1-2D86F73732B0}");
        private static readonly string[] BATCH_COMMAND = new string[] { "build", "dump-compiled-signatures" };

        #region IStandardCommand Members

        /// <summary>
        /// Creates the batch arguments of the command.
        /// </summary>
        /// <returns>Files which should be processed by the command.</returns>
        public string[] CreateBatchArguments()
        {
            // No dialog or prompt is shown: the command always gets an empty argument list, which
            // is the only count ExecuteBatch accepts.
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
            get { return "Dump Compiled Signatures"; }
        }

        public string Description
        {
            get { return "Writes a list of all compiled signatures into a file"; }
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
            // Unlike several commands here, this one is not hidden from context menus.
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

            // Any nonzero count is rejected, and the exception carries the batch path and the
            // expected count of 0.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			// A run without the main frame is refused with BatchInteractiveException before any
			// project is touched.
			if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(BatchCommand);

			// Having no open project is not an error: the command ends without writing anything.
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;

            WriteList();
        }
        #endregion

        private void WriteList()
        {
			Guid appGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
			// The as-cast gives null both when no context exists and when the context lacks
			// ICompileContext18; in either case WriteList returns and no file is written.
			ICompileContext18 compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(appGuid) as ICompileContext18;

            if (compileContext == null)
                return;

            LStringBuilder sList = new LStringBuilder();

			foreach (ISignature6 ifSig in compileContext.AllSignatures)
			{
				// Only signatures with neither the Generated nor the IsStub flag reach the file.
				if (!ifSig.GetFlag(SignatureFlag.Generated) && !ifSig.GetFlag(SignatureFlag.IsStub))
				{
                    // The doubled braces emit literal braces around the GUID, giving lines of the
                    // form {guid};Name;LibraryPath.
                    sList.AppendFormat("{{{0}}};{1};{2}", ifSig.ObjectGuid, ifSig.Name, ifSig.LibraryPath);
                    sList.AppendLine();
				}
			}

			// The name comes from the project path: a project at work/Demo.project yields
			// work/Demo-SignatureSet.cfg. An existing file is overwritten, and if no signature
			// qualifies the file is written empty.
			File.WriteAllText(Path.Combine(Path.GetDirectoryName(APEnvironment.Engine.Projects.PrimaryProject.Path), String.Format("{0}-SignatureSet.cfg", Path.GetFileNameWithoutExtension(APEnvironment.Engine.Projects.PrimaryProject.Path))) 
                , sList.ToString());
        }
    }
}
