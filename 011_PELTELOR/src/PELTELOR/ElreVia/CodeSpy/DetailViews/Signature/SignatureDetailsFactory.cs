namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
    using System.Drawing;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Views;

    using PELTELOR.ElreVia.CodeSpy.Common;

    /// <summary>
    /// <c>SignatureDetailsFactory</c> creates new <see cref="SignatureDetailsView"/>.
    /// </summary>
    [TypeGuid("{FB92AD94-867B-4FCF-8235-E7B61DBC3901}")]
    public class SignatureDetailsFactory : IViewFactory
    {
        /// <summary>
        /// Gets the large icon to represent the view factory.
        /// </summary>
        public Icon LargeIcon
        {
            get
            {
                // Reuses the small icon, so both sizes always show the same image and change
                // together.
                return this.SmallIcon;
            }
        }

        /// <summary>
        /// Gets the description of the <see cref="SignatureDetailsView"/>.
        /// </summary>
        public string Description
        {
            get
            {
                return Strings.CodeSpyFactory_Description;
            }
        }

        /// <summary>
        /// Creates a new <see cref="SignatureDetailsView"/>.
        /// </summary>
        /// <returns>Created and initialized view.</returns>
        public IView Create()
        {
            // Each call builds a separate view instance; no view is shared between callers.
            return new SignatureDetailsView();
        }

        /// <summary>
        /// Gets the factory's name.
        /// </summary>
        public string Name
        {
            get
            {
                return Strings.CodeSpyFactory_Name;
            }
        }

        /// <summary>
        /// Gets the type guid for the <see cref="SignatureDetailsView"/> type.
        /// </summary>
        internal static System.Guid TypeGuid
        {
            get
            {
                // Reads the GUID from this class's own TypeGuid attribute, so the attribute above
                // stays the single source of the value. The [0] index relies on that attribute
                // being present; removing it makes this getter throw.
                return ((TypeGuidAttribute)typeof(SignatureDetailsFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }

        /// <summary>
        /// Gets the small icon to represent the view factory.
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                // Fetches the icon on every call rather than caching it, so each read returns
                // whatever Utils.GetIcon yields at that moment.
                return Utils.GetIcon(Utils.ICON_LANGUAGEMODEL);
            }
        }
    } // class SignatureDetailsFactory
} // namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
