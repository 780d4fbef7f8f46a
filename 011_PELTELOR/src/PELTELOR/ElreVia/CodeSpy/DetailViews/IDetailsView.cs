/*
 * Contract shared by detail views: caption and description are set together but read back
 * separately.
 */
namespace PELTELOR.ElreVia.CodeSpy.DetailViews
{
    public interface IDetailsView
    {
        void SetCaptionAndDescription(string stCaption, string stDescription);

        string Caption{ get; }

        string Description{ get; }
    }
}
