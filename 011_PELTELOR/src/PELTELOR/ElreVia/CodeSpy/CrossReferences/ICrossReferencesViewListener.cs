using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.CrossReferences
{
    /// <summary>
    /// Provides the interface for crossreferences views to indicate their owning controller, that some action has happened.
    /// </summary>
    internal interface ICrossReferencesViewListener
    {
        /// <summary>
        /// Shows the cross ref tabpanel and opens a new section to show cross references.
        /// </summary>
        /// <param name="codeSpyViewListener">The code spy view listener.</param>
        /// <param name="signatureNode">The signature node.</param>
        /// <param name="lmCompiledApplicationSet">The compiled application set the ILMPou/IScope belongs to.</param>
        /// <param name="var">The var.</param>
        /// <param name="sign">The sign.</param>
        /// <param name="localScope">The local scope.</param>
        /// <param name="expr">The expression.</param>
        void ShowCrossReferences(ICodeSpyViewListener codeSpyViewListener, SignatureNode signatureNode, ILMCompiledApplicationSet lmCompiledApplicationSet, IVariable var, ISignature sign, IScope3 localScope, IExpression4 expr);

        /// <summary>
        /// Closes the section.
        /// </summary>
        /// <param name="iCrossReferenceSectionID">The cross reference section ID.</param>
        void CloseSection(int iCrossReferenceSectionID);
    }
}
