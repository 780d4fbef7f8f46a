using PELTELOR.ElreVia.CodeSpy.CrossReferences.TableModel;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.CrossReferences
{
    /// <summary>
    /// Callbacks by which the cross reference controller manages sections in the cross reference
    /// tab panel.
    /// </summary>
    internal interface ICrossReferencesModelListener
    {
        /// <summary>
        /// Triggers the process of opening a new crossreference section.
        /// </summary>
        /// <returns>The id of the newly created crossreference section .</returns>
        int     AddCrossReferenceSection();

        /// <summary>
        /// Closes the section.
        /// </summary>
        /// <param name="iCrossReferenceSectionID">The crossreference section ID.</param>
        /// <returns>True if crossreference view tabpanel has no more open sections, otherwise false.</returns>
        bool    CloseSection(int iCrossReferenceSectionID);

        /// <summary>
        /// Sets the table model.
        /// </summary>
        /// <param name="codeSpyViewListener">The code spy view listener.</param>
        /// <param name="iCrossReferenceSectionID">The crossreference section ID.</param>
        /// <param name="tableModel">The table model.</param>
        /// <param name="varInfo">The var info.</param>
        /// <param name="signatureNode">The signature node.</param>
        void    SetTableModel(ICodeSpyViewListener codeSpyViewListener, int iCrossReferenceSectionID, CrossReferencesTableModel tableModel, VariableInformation varInfo, SignatureNode signatureNode);

        /// <summary>
        /// Sets the table model.
        /// </summary>
        /// <param name="codeSpyViewListener">The code spy view listener.</param>
        /// <param name="iCrossReferenceSectionID">The crossreference section ID.</param>
        /// <param name="tableModel">The table model.</param>
        /// <param name="pouInfo">The pou info.</param>
        /// <param name="signatureNode">The signature node.</param>
        void    SetTableModel(ICodeSpyViewListener codeSpyViewListener, int iCrossReferenceSectionID, CrossReferencesTableModel tableModel, POUInformation pouInfo, SignatureNode signatureNode);
    }
}
