/*
 * Fills a details view from a tree node, with a separate overload for signature nodes and for POU
 * set nodes.
 */
using PELTELOR.ElreVia.CodeSpy.DetailViews;
using PELTELOR.ElreVia.CodeSpy.Nodes;

namespace PELTELOR.ElreVia.CodeSpy
{
    public interface IDetailsViewPopulator
    {
        void Populate(SignatureNode node, ISignatureDetailsView detailsView);

        void Populate(LMPouSetNode node, ILMPouSetDetailsView detailsView);
    }
}
