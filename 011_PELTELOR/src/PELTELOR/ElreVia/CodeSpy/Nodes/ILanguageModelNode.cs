/*
 * Describes a node in the language model tree table: how it is drawn, its name and full path,
 * which POU set it stands for and what kind it is, and how it fills a details view through a
 * populator.
 */
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CodeSpy.Nodes
{
    public interface ILanguageModelNode : ITreeTableNode, ILanguageModelNodeContainingNode
    {
        Icon GetIcon();
        FontStyle GetFontStyle();

        string DisplayName { get; }
        string CompletePath { get; }

        ILMPouSet LMPouSet { get; }
        ELMPouSetsType KindOf { get; }

        IView CreateAndPopulateView(IDetailsViewPopulator populator);
        
        bool CanDisplayDetails { get; }

		/// <summary>
		/// This is the only member here that can also be set.
		/// </summary>
		ITreeTableNode Parent { set; get; }

		ILanguageModelNode LanguageModelNode { get; }
    }
}
