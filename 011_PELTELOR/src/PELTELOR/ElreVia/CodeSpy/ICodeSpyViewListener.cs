using System.Windows.Forms;

using PELTELOR.ElreVia.CodeSpy.Compare;
using PELTELOR.ElreVia.CodeSpy.Nodes;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CodeSpy
{
    /// <summary>
    /// Interface expected by the codespy views. Defines the methods available to the views to as commands from the frontend.
    /// </summary>
    public interface ICodeSpyViewListener
    {
        /// <summary>
		/// Initialize the tree table model. Instantiate a new child object for each sub-object of the 
        /// complete table model and call the <see cref="ILanguageModelModel"/>'s, <see cref="LanguageModelTableModel"/>'s
		/// and <see cref="IView.InitView"/> methods.
        /// </summary>
        void                        Initialize();


        /// <summary>
        /// Gets the preservable data for this instance.
        /// </summary>
        /// <returns>The preservable data.</returns>
        PreservableData             PreservableData { get; }

        /// <summary>
        /// Show and hide specific items in the popup menu, based on the tree table 
        /// model's <see cref="TreeTableModelChangedListener.SelectionChanged"/> 
        /// event, indicating a new active node.
        /// </summary>
        void                        EnablePopupMenuEntries();


        /// <summary>
        /// Compare the selected compile informations and update the 
        /// compare compileinfo tabpage in the tabpanel view.
        /// </summary>
        void                        CompareCompileInfos(ECompareType compareType);

        /// <summary>
        /// Request the model to fill the compiled application set node with the actual data from the 
        /// compile informations.
        /// </summary>
        void                        LoadCompileContext();

        /// <summary>
        /// Notification by the model to update the indicated pre-compile set node.
        /// </summary>
        void                        UnloadCompileContext();

        /// <summary>
        /// Show the sorted signatures in the tabpanel.
        /// </summary>
        void                        SortedSignatures();

        /// <summary>
        /// Open a new dialog, to find a symbol's nearest address.
        /// </summary>
        void                        FindNearestSymbol();

        /// <summary>
        /// Open a new panel, to determine the callstack.
        /// </summary>
        void                        Callstack();

        /// <summary>
        /// Show the details for the active node in the codespy log tabpanel.
        /// </summary>
        /// <param name="selectedNode"></param>
        void                        ShowDetails(ILanguageModelNode selectedNode);

        /// <summary>
        /// Show the details for the active node in the codespy log tabpanel.
        /// </summary>
        /// <param name="selectedNode"></param>
        /// <param name="bSelectNode"></param>
        void                        ShowDetails(ILanguageModelNode selectedNode, bool bSelectNode);

        /// <summary>
        /// Show the details for the active node in the codespy log tabpanel.
        /// </summary>
        /// <param name="selectedNode"></param>
        /// <param name="bSelectNode"></param>
        void ShowDetails(ILanguageModelNode selectedNode, bool bSelectNode, int iOffsetinPOU, bool bShowDisassembly);

        /// <summary>
        /// Node in the tree table panel was clicked or "active" node changed.
        /// </summary>
        /// <param name="node"></param>
        void                        LanguageModelNodeSelected(ILanguageModelNode node);

        /// <summary>
        /// Show crossreferences for the selected node.
        /// </summary>
        void                        ShowCrossReferences(string stName, SignatureNode signatureNode, ILMCompiledApplicationSet lmCompiledApplicationSet);

		/// <summary>
		/// Finds the tree node for signature inside the given set.
		/// </summary>
		ILanguageModelNode			FindNode(ILMPouSet containingLMPouSet, ISignature signature);

        /// <summary>
        /// Opens the find signature panel.
        /// </summary>
        void FindSignature();

        /// <summary>
        /// Searches the signature with the given string.
        /// </summary>
        /// <param name="stInitialString">String to search.</param>
        void Search(string stInitialString);

        /// <summary>
        /// Disposes the specified view.
        /// </summary>
        /// <param name="view">The view.</param>
        void DisposeView(IView view);
    }
}
