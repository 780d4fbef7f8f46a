/*
 * Supplies a view factory whose Create call builds a new details view each time, and which exposes
 * a name, a description and icons taken from shared resources; TypeGuid reads the GUID declared on
 * the class's own attribute.
 */
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.CompiledApplicationSet
{
    [TypeGuid("{A1BA3E27-8466-4C46-9C07-9652F41072A7}")]
    public class LMCompiledApplicationSetDetailsFactory : IViewFactory
    {
        #region IViewFactory Members

        public System.Drawing.Icon LargeIcon
        {
            // Reuses the small icon, so both sizes come from the same resource lookup.
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return Strings.CodeSpyFactory_Description; }
        }

        public IView Create()
        {
            return new LMCompiledApplicationSetDetailsView();
        }

        public string Name
        {
            get { return Strings.CodeSpyFactory_Name; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return Utils.GetIcon(Utils.ICON_LANGUAGEMODEL); }
        }
        #endregion

        #region Methods

        internal static System.Guid TypeGuid
        {
            get
            {
                // Index 0 relies on the attribute placed above the class; without it the returned
                // array is empty and this throws.
                return ((TypeGuidAttribute)typeof(LMCompiledApplicationSetDetailsFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }
        #endregion
    }
}
