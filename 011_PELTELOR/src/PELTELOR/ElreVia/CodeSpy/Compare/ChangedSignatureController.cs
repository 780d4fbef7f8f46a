/*
 * Turns a ChangedSignature into view updates: it sets the title and tab pages, and when
 * disassembly exists, hands the old and new code lines to the view. An empty side gets a
 * placeholder comment line first. Export turns both line lists into text, builds default file
 * names, and passes everything to the view's export dialog. The controller's only state is the
 * view reference given to its constructor.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    /// <summary>
    /// The Controller for the ChangedSignatureModel
    /// </summary>
    public class ChangedSignatureController : IChangedSignatureViewListener
    {
        #region Constructors

        /// <summary>
        /// The Controller for the ChangedSignatureModel
        /// </summary>
        public ChangedSignatureController(IChangedSignatureModelListener view)
        {
            _view = view;
        }

        #endregion Constructors


        #region IChangedSignatureViewListener Members

        public void ProcessChangedSignature(ChangedSignature changedSig)
        {
            _view.SetTitle(changedSig.FullName);
            _view.SetTabpages(changedSig.ChangedVariablesExist, changedSig.DisassemblyExists);

            if (changedSig.DisassemblyExists)
            {
                List<STCodeLine> disassemblyOld = changedSig.DisassemblyOld;
                List<STCodeLine> disassemblyNew = changedSig.DisassemblyNew;
                // A side with no lines gets a single comment line holding the failure text, so its
                // pane shows a note instead of being blank.
                if (changedSig.DisassemblyOld.Count <= 0)
                {
                    disassemblyOld.Add(new STCodeLine("// " + Strings.ChangedSignatureDisassemblyFail, ESTOptions.Disassembly));
                }
                if (changedSig.DisassemblyNew.Count <= 0)
                {
                    disassemblyNew.Add(new STCodeLine("// " + Strings.ChangedSignatureDisassemblyFail, ESTOptions.Disassembly));
                }
                _view.ShowDisassembly(changedSig.FileNameOld, changedSig.FileNameNew, disassemblyOld, disassemblyNew);
            }           
        }

        public void ExportDisassembly(List<STCodeLine> disassemblyOld, List<STCodeLine> disassemblyNew, string fileNameOld, string fileNameNew, string signatureName)
        {
            string disasmOld = STWriterHelper.CodeLinesToString(disassemblyOld, true);
            string disasmNew = STWriterHelper.CodeLinesToString(disassemblyNew, true);
            // The default name joins prefix, signature name and file name with underscores. For
            // example, signature "Foo" and file "a.lib" give "Disassembly_Foo_a.lib".
            string defaultNameOld = "Disassembly_" + signatureName + "_" + fileNameOld;
            string defaultNameNew = "Disassembly_" + signatureName + "_" + fileNameNew;

            _view.ShowExportDisassemblyDialog(disasmOld, disasmNew, defaultNameOld, defaultNameNew);
        }

        #endregion IChangedSignatureViewListener Members

        #region Fields
        IChangedSignatureModelListener _view;

        #endregion Fields
    }
}
