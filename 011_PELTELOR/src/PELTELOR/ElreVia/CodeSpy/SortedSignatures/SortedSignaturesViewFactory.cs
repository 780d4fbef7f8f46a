/*
 * Creates the sorted-signatures view for the framework and gives its name, description and icons,
 * reading the texts from Strings and the icon from Utils. Each Create call returns a new
 * SortedSignaturesView.
 */
namespace PELTELOR.ElreVia.CodeSpy.SortedSignatures
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.CodeSpy.Common;
    using System.Windows.Forms;


    [TypeGuid("{EDD41F77-0C2F-4FC4-981B-5DDCBE8FC670}")]
    public class SortedSignaturesViewFactory : IViewFactory
    {
        /// <summary>
        /// Reads this class's TypeGuid attribute by reflection. Index 0 exists because the
        /// attribute is applied to the class.
        /// </summary>
        internal static Guid TypeGuid
        {
            get { return ((TypeGuidAttribute)typeof(SortedSignaturesViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }

        #region Interface IViewFactory

        public Icon LargeIcon
        {
            [DebuggerStepThrough]
            get { return this.SmallIcon; }
        }

        public string Description
        {
            [DebuggerStepThrough]
            get { return Strings.SortedSignaturesViewFactory_Description; }
        }

        /// <summary>
        /// No instance is reused. Every call gets a fresh view with its own controller.
        /// </summary>
        public IView Create()
        {
            return new SortedSignaturesView();
        }

        public string Name
        {
            [DebuggerStepThrough]
            get { return Strings.SortedSignaturesViewFactory_Name; }
        }

        public Icon SmallIcon
        {
            [DebuggerStepThrough]
            get { return Utils.GetIcon(Utils.ICON_SORTEDISIGNATURES); }
        }
        #endregion
    }
}
