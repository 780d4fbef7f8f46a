using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet
{
    /// <summary>
    /// Commands from the precompile set details view.
    /// </summary>
    public interface ILMPreCompileSetDetailsViewListener
    {
		/// <summary>
		/// Sets the type of a well known LMPouSet.
		/// </summary>
        ELMPouSetsType KindOf { set; }

		void ShowDetails(ILMPouSet lmPouSet);

		bool Represents(System.Guid gdApplication, ELMPouSetsType eWhichPouSet);

        /// <summary>
        /// The table is chosen with the same position value used by SetTableModel.
        /// </summary>
        void Sort(int iWhichColumn, EEditorPosition eWhichTable);

        void Export(string stFilePath, EEditorPosition eWhichTableModel);
    }
}
