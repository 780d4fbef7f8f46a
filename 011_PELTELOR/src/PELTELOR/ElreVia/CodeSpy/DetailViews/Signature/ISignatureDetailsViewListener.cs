using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.CodeSpy.Nodes;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
    /// <summary>
    /// Commands from the signature details view to its model.
    /// </summary>
    public interface ISignatureDetailsViewListener
    {
        void ShowDetails (ISignature signature, SignatureNode signatureNode,
         ILMCompiledApplicationSet lmCompiledApplicationSet, ICodeSpyViewListener codeSpyViewListener);

        void ShowDetails(ICompiledPOU cpou);

        /// <summary>
        /// Opens a signature by id; the parent id is used to resolve the qualified name.
        /// </summary>
        void ShowDetails(int iSignatureId, int iParentSignatureID);

        void ShowCrossReferences(string stName);

        void Sort(int iWhichColumnToSort);

        void Export(string stFilePath);

        bool Represents(Dictionary<uint, ISignature> htChangedSignatures, ELMPouSetsType eWhichPouSet,
                        out SignatureNode signatureNode, out ISignature newSignature);

        bool Represents(List<ISignature> changedSignatures, ELMPouSetsType eWhichPouSet,
                        out SignatureNode signatureNode, out ISignature newSignature);

        bool Represents(Dictionary<uint, ICompiledPOU> htChangedPOUs, ELMPouSetsType eWhichPouSet, out ICompiledPOU newPou);

        bool Represents(ISignature signature, ELMPouSetsType eWhichPouSet, out SignatureNode signatureNode);

        bool Represents(Guid gdApplication, out SignatureNode signatureNode);

        bool Represents(Guid gdApplication, ELMPouSetsType eWhichPouSet, out SignatureNode signatureNode);

        /// <summary>
        /// Display options for the ST code have been selected or deselected on the ControlFlow
        /// UI.
        /// </summary>
        void STDisplayOptionsSelected(ESTDisplayOptions eWhichDisplayOption);

        /// <summary>
        /// Releases the given view.
        /// </summary>
        void Dispose (IView view);

		/// <summary>
		/// Returns the line number within the st code to which the given offset corresponds.
		/// </summary>
		/// <param name="iOffset">memory offset, which was mapped to a statement.</param>
		/// <returns>The associated line number (in the statement list).</returns>
		int GetStatementLine(int iOffset);

		/// <summary>
		/// Returns the unscaled graph image that zooming starts from.
		/// </summary>
		Image GetOriginalControlFlowImage();

		/// <summary>
		/// Rebuilds the control flow graph.
		/// </summary>
		void UpdateControlFlowGraph();
    }
}
