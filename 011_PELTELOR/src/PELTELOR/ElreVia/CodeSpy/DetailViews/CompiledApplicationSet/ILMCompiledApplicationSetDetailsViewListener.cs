using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.CompiledApplicationSet
{
	/// <summary>
	/// Defines the invariant element for the display of compiled applications.
	/// </summary>
    public interface ILMCompiledApplicationSetDetailsViewListener
    {
		/// <summary>
		/// Sets the type of a well known LMPouSet.
		/// </summary>
		ELMPouSetsType KindOf { set; }

		/// <summary>
		/// Shows details for the given set.
		/// </summary>
		void ShowDetails(ILMPouSet lmPouSet);

		/// <summary>
		/// True if this view already shows the given application and set kind.
		/// </summary>
		bool Represents(System.Guid gdApplication, ELMPouSetsType eWhichPouSet);
    }
}
