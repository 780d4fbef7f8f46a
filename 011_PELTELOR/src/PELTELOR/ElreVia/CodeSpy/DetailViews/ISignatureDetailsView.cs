/*
 * Contract for a view that shows details of a single signature or compiled POU. Its Represents
 * overloads check whether the view matches a given signature, a set of changed signatures or POUs,
 * or an application, optionally limited to a POU set type. When they match, they return the
 * matching node or replacement object through out parameters.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews
{
    public interface ISignatureDetailsView : IDetailsView
    {
        void ShowDetails(ISignature signature, SignatureNode signatureNode, ILMCompiledApplicationSet lmCompiledApplicationSet, ICodeSpyViewListener codeSpyViewListener);

        void ShowDetails(ICompiledPOU cpou);

        /// <summary>
        /// The changed-signature lookup is keyed by uint. If a match is found, the node and the new
        /// signature come back through the out parameters.
        /// </summary>
        bool Represents(Dictionary<uint, ISignature> htChangedSignatures, ELMPouSetsType eWhichPouSet,
						out SignatureNode signatureNode, out ISignature newSignature);

        bool Represents(List<ISignature> changedSignatures, ELMPouSetsType eWhichPouSet,
						out SignatureNode signatureNode, out ISignature newSignature);

        bool Represents(Dictionary<uint, ICompiledPOU> htChangedPOUs, ELMPouSetsType eWhichPouSet, out ICompiledPOU newPou);

        bool Represents(ISignature signature, ELMPouSetsType eWhichPouSet, out SignatureNode signatureNode);

        bool Represents(Guid gdApplication, out SignatureNode signatureNode);

        bool Represents(Guid gdApplication, ELMPouSetsType eWhichPouSet, out SignatureNode signatureNode);

        /// <summary>
        /// Lets callers skip a view that has already been disposed before reusing it.
        /// </summary>
        bool IsDisposed { get; }

        void UpdateControlFlow();
    }
}
