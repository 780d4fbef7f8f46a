/*
 * Creates CompareCompileInfoView instances for the view framework and supplies the name,
 * description and icon that identify this kind of view; the factory is identified by its TypeGuid
 * attribute.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    [TypeGuid("{F5F2B04D-A9C6-47CC-8742-007D7C2ED5FA}")]
    public class CompareCompileInfoViewFactory : IViewFactory
    {
        #region IViewFactory Members

        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return Strings.CompareCompileInfoViewFactory_Description; }
        }

        public IView Create()
        {
            // Each call returns a new view, and each new view has its own controller.
            return new CompareCompileInfoView();
        }

        public string Name
        {
            get { return Strings.CompareCompileInfoViewFactory_Name; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return Utils.GetIcon(Utils.ICON_COMPARE); }
        }
        #endregion

        /// <summary>
        /// Reads the GUID from this class's own TypeGuid attribute. Indexing [0] relies on that
        /// attribute being declared on the class, which it is.
        /// </summary>
        internal static Guid TypeGuid
        {
            get
            {
                return
                    ((TypeGuidAttribute)
                     typeof(CompareCompileInfoViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }
    }
}
