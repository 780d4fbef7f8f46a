using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    /// <summary>
    /// Interface expected by the codespy views. Defines the methods available to the views to as commands from the frontend.
    /// </summary>
    internal interface ICompareCompileInfoViewListener
    {
        /// <summary>
        /// Reads and deserializes the specified files.
        /// </summary>
        /// <param name="stFileArray">Array containing the files to be deserialized.</param>
        void                    ReadFiles           (string[] stFileArray);

        /// <summary>
        /// Handles the compare between two files.
        /// </summary>
        /// <param name="lmpouCurrent">The lmpou current.</param>
        /// <param name="nameCurrent">The name of the file containing to be compared with the context in memory.</param>
        /// <param name="fileCompileContextOld">File to be compared with.</param>
        void                    ReadFiles           (ILMCompiledApplicationSet lmpouCurrent, string nameCurrent, string fileCompileContextOld);

        /// <summary>
        /// Calls a sorting mechanism for the model.
        /// </summary>
        /// <param name="iWhichColumn">Index of the column to be sorted.</param>
        /// <param name="eWhichTable">The current edit position which is used for checking if it is the first or the seconnd table model.</param>
        void                    Sort                (int iWhichColumn, EEditorPosition eWhichTable);

        /// <summary>
        /// Exports the specified table model to the file defined by the given path.
        /// </summary>
        /// <param name="stFilePath">The actual file path to export to.</param>
        /// <param name="eWhichTableModel">The enum which is used for checking if it is the first or the seconnd table model.</param>
        void                    Export              (string stFilePath, EEditorPosition eWhichTableModel);

        /// <summary>
        /// Updates the first or the seconnd model within the respective CompareCompileInfoCommon object and triggers updating 
        /// the respective table view model.
        /// </summary>
        /// <param name="eWhichTable">The enum which is used for checking if it is the first or the seconnd table model.</param>
        void                    UpdateTableModel    (EEditorPosition eWhichTable);
    }
}
