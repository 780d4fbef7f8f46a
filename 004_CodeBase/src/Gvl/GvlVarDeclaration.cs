namespace CodeBase.Gvl
{
    using PELTELOR.ElreVia.VarDeclObject;

    /// <summary>
    ///     Implementation of a variable declaration for GVL.
    /// </summary>
    public class GvlVarDeclaration : IVarDeclaration
    {
        /// <summary>
        ///     Initializes a new instance.
        /// </summary>
        /// <param name="name">Name of the variable</param>
        /// <param name="type">Type of the variable</param>
        public GvlVarDeclaration(string name, string type)
        {
            // Starts with no flags; callers set address, comment and init value afterwards.
            Flags = VarDeclarationFlags.None;
            Name = name;
            Type = type;
        }

        /// <summary>
        ///     Address of the variable.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        ///     Comment of the variable.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        ///     Defines the flags of the variable.
        /// </summary>
        public VarDeclarationFlags Flags { get; set; }

        /// <summary>
        ///     Defines the initial value of the variable.
        /// </summary>
        public string InitValue { get; set; }

        /// <summary>
        ///     Name of the variable.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Scope of the variable.
        /// </summary>
        public VarDeclarationScope Scope => VarDeclarationScope.Global;

        /// <summary>
        ///     Type of the variable.
        /// </summary>
        public string Type { get; set; }
    }
}
