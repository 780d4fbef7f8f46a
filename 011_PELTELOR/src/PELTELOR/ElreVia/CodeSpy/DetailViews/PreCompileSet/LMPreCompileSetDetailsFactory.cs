/*
 * View factory that creates the precompile set details view and supplies its icon. TypeGuid reads
 * the guid back from the class's own TypeGuid attribute.
 */
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CodeSpy.Common;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet
{
    /// <summary>
    /// Factory that creates the precompile set details view.
    /// </summary>
    [TypeGuid("{5C0E4C8B-7D52-4F0B-9C49-2B7F3A61D0E4}")]
    public class LMPreCompileSetDetailsFactory : IViewFactory
    {
        public IView Create()
        {
            return new LMPreCompileSetDetailsView();
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return Utils.GetIcon(Utils.ICON_LANGUAGEMODEL); }
        }

        internal static System.Guid TypeGuid
        {
            // Index 0 refers to the TypeGuid attribute declared on this class, and the false
            // argument means inherited attributes are not searched.
            get { return ((TypeGuidAttribute)typeof(LMPreCompileSetDetailsFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }
    }
}
