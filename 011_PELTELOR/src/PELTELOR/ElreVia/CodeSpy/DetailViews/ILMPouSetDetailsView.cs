using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews
{
    /// <summary>
    /// A details view for a program unit set.
    /// </summary>
    public interface ILMPouSetDetailsView : IDetailsView
    {
        /// <summary>
		/// Sets the kind type of an LMPouSet.
        /// </summary>
        ELMPouSetsType KindOf { set; }

		/// <summary>
		/// Shows the contents of the given set.
		/// </summary>
		void ShowDetails(ILMPouSet lmPouSet);

		/// <summary>
		/// True if this view already shows the given application and set kind, so it can be reused.
		/// </summary>
		bool Represents(System.Guid gdApplication, ELMPouSetsType eWhichPouSet);
    }
}
