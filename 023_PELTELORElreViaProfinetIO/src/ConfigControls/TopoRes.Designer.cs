namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// The strongly typed access to the TopoRes resources.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TopoRes
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal TopoRes()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.ProfinetIO.ConfigControls.TopoRes", typeof(TopoRes).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ColumnPort
        {
            get { return ResourceManager.GetString("ColumnPort", resourceCulture); }
        }

        internal static string ColumnNeighbour
        {
            get { return ResourceManager.GetString("ColumnNeighbour", resourceCulture); }
        }

        internal static string ColumnNeighbourPort
        {
            get { return ResourceManager.GetString("ColumnNeighbourPort", resourceCulture); }
        }

        internal static global::System.Drawing.Icon cycle_green
        {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("cycle_green", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon cycle_grey
        {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("cycle_grey", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon cycle_yellow
        {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("cycle_yellow", resourceCulture))); }
        }
    }
}
