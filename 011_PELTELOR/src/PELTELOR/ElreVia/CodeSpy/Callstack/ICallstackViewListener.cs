/*
 * Commands the callstack view sends to its controller: set-up with the code spy listener and
 * compiled application set, address entry and paste, adding and removing rows, node selection,
 * going to a POU, and export to a file path.
 */
using PELTELOR.ElreVia.CodeSpy.Callstack.Nodes;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.Callstack
{
    internal interface ICallstackViewListener
    {
        bool CanDetermineCallstack();
        void Initialize(ICodeSpyViewListener codeSpyViewListener, ILMCompiledApplicationSet compiledApplicationSet);
        /// <summary>
        /// The start address arrives here as the raw text the user entered.
        /// </summary>
        void AreaStartAddressChanged(string stStartAddress);
        void PasteAddressesFromClipboard();
        void AddRow();
        void RemoveRow();
        void EnablePopupMenuEntries();
        void CallstackNodeSelected(CallstackNode selectedNode);
        void GoToPouForSelectedNode();
        void Export(string stFilePath);
        void DetermineStartAddress();
    }
}
