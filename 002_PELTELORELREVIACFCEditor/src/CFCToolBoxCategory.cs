/*
 * Supplies one shared toolbox category for the CFC tools, whose name and description are read from
 * Strings on each access.
 */
using PELTELOR.ElreVia.ToolBox;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// The CFC Toolbox category.
    /// </summary>
    internal class CFCToolBoxCategory : IToolBoxCategory
    {
        internal static readonly CFCToolBoxCategory Singleton = new CFCToolBoxCategory();
        public string Description
        {
            get { return Strings.CFCToolBoxCategory_Description; }
        }

        public string Text
        {
            get { return Strings.CFCToolBoxCategory_Name; }
        }
    }
}
