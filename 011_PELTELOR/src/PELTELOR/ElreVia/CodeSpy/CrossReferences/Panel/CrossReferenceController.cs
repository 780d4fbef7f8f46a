using PELTELOR.ElreVia.CodeSpy.CrossReferences.Nodes;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using System;

namespace PELTELOR.ElreVia.CodeSpy.CrossReferences.Panel
{
    /// <summary>
    /// This class represents the controller of the cross reference panel.
    /// </summary>
    internal sealed class CrossReferenceController : ICrossReferenceViewListener
    {
        private ICrossReferenceModelListener _crossReferenceModelListener = null;
        private ICrossReferencesViewListener _crossReferencesViewListener = null;
        private ICodeSpyViewListener _codeSpyViewListener = null;
        private int _iCrossReferenceSectionID = 0;
        private SignatureNode _signatureNode = null;
        private VariableInformation _varInfo = null;
        private POUInformation _pouInfo = null;
        private string _stTypeName = null;
        private CrossRefNode _selectedNode = null;

        internal CrossReferenceController(ICrossReferenceModelListener crossReferenceModelListener)
        {
            _crossReferenceModelListener = crossReferenceModelListener;
        }

        /// <summary>
        /// Depth-first search for the first node whose display name matches; when a parent name is
        /// given, the match also needs its direct parent to carry that name.
        /// </summary>
        private ILanguageModelNode FindNode(ILanguageModelNode node, string stDisplayName, string stOptionalParent)
        {
            // A null or empty name never matches, so callers with no name get null without walking
            // the tree.
            if (( null == stDisplayName) || (0 == stDisplayName.Length))
            {
                return null;
            }

            if ((null != node) && (stDisplayName == node.DisplayName) && ((null == stOptionalParent) || (0 == stOptionalParent.Length)))
            {
                return node;
            }
            else if ((null != node) && (stDisplayName == node.DisplayName) && ((null != stOptionalParent) && (0 != stOptionalParent.Length)))
            {
                if (null != node.Parent as ILanguageModelNode)
                {
                    if ((node.Parent as ILanguageModelNode).DisplayName == stOptionalParent)
                    {
                        return node;
                    }
                }

                // A name match with the wrong parent stops here and does not search that node's
                // children.
                return null;
            }
            else if (node.HasChildren)
            {
                ILanguageModelNode resultNode = null;
                int iCount = node.ChildCount;
                bool bFound = false;
                // The loop ends at the first child subtree that yields a match, so earlier
                // children win over later ones.
                for (int i = 0; (false == bFound) && (i < iCount); i++)
                {
                    resultNode = FindNode(node.GetChild(i) as ILanguageModelNode, stDisplayName, stOptionalParent);
                    if (null == resultNode)
                    {
                        continue;
                    }
                    bFound = true;
                }
                if (true == bFound)
                {
                    return resultNode;
                } 
            }

            return null;
        }

        /// <summary>
        /// Climbs from the signature node to the nearest LMPouSetNode and searches only its
        /// children; with no such ancestor the result is null.
        /// </summary>
        private ILanguageModelNode FindNode(string stDisplayName, string stOptionalParent)
        {
            ILanguageModelNode foundNode = _signatureNode;
            bool bFound = false;
            // The loop stops at the root without testing it, so a root that is itself an
            // LMPouSetNode is not found.
            while ((false == bFound) && (null != foundNode.Parent))
            {
                bFound = foundNode is LMPouSetNode;
                if (false == bFound)
                {
                    foundNode = foundNode.Parent as ILanguageModelNode;
                }                
            }

            ILanguageModelNode resultNode = null;
            if ((true == bFound) && foundNode.HasChildren)
            {
                int iCount = foundNode.ChildCount;
                bFound = false;
                for (int i = 0; (false == bFound) && (i < iCount); i ++)
                {
                    resultNode = FindNode(foundNode.GetChild(i) as ILanguageModelNode, stDisplayName, stOptionalParent);
                    if (null == resultNode)
                    {
                        continue;
                    }
                    bFound = true;
                }
            }

            return resultNode;
        }

        #region ICrossReferenceViewListener members

        /// <summary>
        /// The cross references controller which manages the sections.
        /// </summary>
        public ICrossReferencesViewListener ParentController
        {
            set
            {
                _crossReferencesViewListener = value;
            }
        }

        /// <summary>
        /// Sets the information which is displayed in the properties area of the cross reference panel.
        /// </summary>
        /// <param name="codeSpyViewListener">ITreeTableViewListener reference where the POU info are displayed.</param>
        /// <param name="iCrossReferenceSectionID">Section ID reference where the POU info are displayed.</param>
        /// <param name="pouInfo">The POU object which provides the information to show.</param>
        /// <param name="signatureNode">Locates the POU in the PLC programm code.</param>
        public void Initialize(ICodeSpyViewListener codeSpyViewListener, int iCrossReferenceSectionID, POUInformation pouInfo, SignatureNode signatureNode)
        {
            _codeSpyViewListener = codeSpyViewListener;
            _iCrossReferenceSectionID = iCrossReferenceSectionID;
            _pouInfo = pouInfo;
            _signatureNode = signatureNode;

            // For a unit the type is always taken, so GoToType is always enabled while declaration
            // navigation is not.
            _stTypeName = pouInfo.TypeName;

            _crossReferenceModelListener.SetEnabled(EEditorPosition.GoToDeclaration, false);
            _crossReferenceModelListener.SetEnabled(EEditorPosition.GoToType, true);
        }

        /// <summary>
        /// Sets the information which is displayed in the properties area of the cross reference panel.
        /// </summary>
        /// <param name="codeSpyViewListener">ITreeTableViewListener reference where the variable info are displayed.</param>
        /// <param name="iCrossReferenceSectionID">Section ID reference where the variable info are displayed.</param>
        /// <param name="varInfo">The variable object which provides the variable information to show.</param>
        /// <param name="signatureNode">Locates the POU in the PLC programm code.</param>
        public void Initialize(ICodeSpyViewListener codeSpyViewListener, int iCrossReferenceSectionID, VariableInformation varInfo, SignatureNode signatureNode)
        {
            _codeSpyViewListener = codeSpyViewListener;
            _iCrossReferenceSectionID = iCrossReferenceSectionID;
            _varInfo = varInfo;
            _signatureNode = signatureNode;

            bool bIsTypeUserDefined = false;
            // Type navigation is offered only for user-defined types; for others _stTypeName keeps
            // its previous value but GoToType stays disabled.
            if (true == varInfo.IsTypeUserDefined())
            {
                bIsTypeUserDefined = true;
                _stTypeName = varInfo.TypeName;
            }

            _crossReferenceModelListener.SetEnabled(EEditorPosition.GoToDeclaration, true);
            _crossReferenceModelListener.SetEnabled(EEditorPosition.GoToType, bIsTypeUserDefined);
        }

        /// <summary>
        /// Is called for closing a cross reference section.
        /// </summary>
        public void CloseSection()
        {
            _crossReferencesViewListener.CloseSection(_iCrossReferenceSectionID);
        }

        public void EnablePopupMenuEntries()
        {
            // Section 0 is the first section created and is never offered for closing.
            _crossReferenceModelListener.SetEnabled(EEditorPosition.CloseSection, (0 != _iCrossReferenceSectionID));
            _crossReferenceModelListener.SetEnabled(EEditorPosition.GoToPou, (null != _selectedNode));
        }

        /// <summary>
        /// Is called for navigating into the declaration of a POU.
        /// </summary>
        public void GoToDeclaration()
        {
            // With no variable information the name is null, FindNode returns null, and nothing is
            // shown.
            ILanguageModelNode foundNode = FindNode(_varInfo?.NameOfDeclaringPOU, null);
            if (null != foundNode)
            {
                _codeSpyViewListener.ShowDetails(foundNode, true);
            }
        }

        /// <summary>
        /// Is called for navigating to to a data type.
        /// </summary>
        public void GoToType()
        {
            ILanguageModelNode foundNode = FindNode(_stTypeName, null);
            if (null != foundNode)
            {
                _codeSpyViewListener.ShowDetails(foundNode, true);
            }
        }

        /// <summary>
        /// Is called when a cross reference node is selected.
        /// </summary>
        public void CrossRefNodeSelected(CrossRefNode selectedNode)
        {
            _selectedNode = selectedNode;
        }

        public void GoToTypeForSelectedNode()
        {
            if (null != _selectedNode)
            {
                // A unit name like "A.B" is split into parent "A" and name "B"; a single part is a
                // bare name; three or more parts leave the name null, so nothing is found.
                string[] pouAndPrefix = _selectedNode.PouName.Split('.');
                string stDisplayName = null;
                string stOptionalParent = null;

                if (1 == pouAndPrefix.Length)
                {
                    stDisplayName = pouAndPrefix[0];
                }
                else if (2 == pouAndPrefix.Length)
                {
                    stOptionalParent = pouAndPrefix[0];
                    stDisplayName = pouAndPrefix[1];
                }

                ILanguageModelNode foundNode = FindNode(stDisplayName, stOptionalParent);
                if (null != foundNode)
                {
                    _codeSpyViewListener.ShowDetails(foundNode, true);
                }
            }
        }
        #endregion
    }
}
