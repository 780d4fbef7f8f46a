using PELTELOR.ElreVia.CodeSpy.CrossReferences.Nodes;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.CrossReferences.Panel
{
    /// <summary>
    /// Commands from one cross reference section to its controller.
    /// </summary>
    internal interface ICrossReferenceViewListener
    {
        /// <summary>
        /// Set to the owning controller, so that closing a section can be passed up to it.
        /// </summary>
        ICrossReferencesViewListener ParentController { set; }

        /// <summary>
        /// Initializes the view with the signature node.
        /// </summary>
        /// <param name="codeSpyViewListener">The code spy view listener.</param>
        /// <param name="iCrossReferenceSectionID">The crossreference section ID.</param>
        /// <param name="pouInfo">The pou info.</param>
        /// <param name="signatureNode">The signature node.</param>
        void Initialize(ICodeSpyViewListener codeSpyViewListener, int iCrossReferenceSectionID, POUInformation pouInfo, SignatureNode signatureNode);

        /// <summary>
        /// Initializes the view with the signature node.
        /// </summary>
        /// <param name="codeSpyViewListener">The code spy view listener.</param>
        /// <param name="iCrossReferenceSectionID">The crossreference section ID.</param>
        /// <param name="varInfo">The var info.</param>
        /// <param name="signatureNode">The signature node.</param>
        void Initialize(ICodeSpyViewListener codeSpyViewListener, int iCrossReferenceSectionID, VariableInformation varInfo, SignatureNode signatureNode);

        /// <summary>
        /// Closes this instance.
        /// </summary>
        void CloseSection();

        /// <summary>
        /// Enables the popup menu entries.
        /// </summary>
        void EnablePopupMenuEntries();

        /// <summary>
        /// Opens the declaration of the specific variable.
        /// </summary>
        void GoToDeclaration();

        /// <summary>
        /// Opens the variable type declaration of the specific variable.
        /// </summary>
        void GoToType();

        /// <summary>
        /// Handles node selection event from a crossreference tabpanel.
        /// </summary>
        /// <param name="selectedNode">The selected node.</param>
        void CrossRefNodeSelected(CrossRefNode selectedNode);

        /// <summary>
        /// Opens the type of the selected node.
        /// </summary>
        void GoToTypeForSelectedNode();
    }
}
