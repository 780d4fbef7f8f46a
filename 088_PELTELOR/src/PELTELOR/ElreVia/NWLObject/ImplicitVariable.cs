using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// A helper variable that the code generation of a network declares implicitly: its name, its
    /// type and the attributes written before its declaration.
    /// </summary>
    public class ImplicitVariable
    {
        private LList<Attribute> _attributes = new LList<Attribute>();

        /// <summary>
        /// A variable whose type is left to the compiler ("__LAZY").
        /// </summary>
        public ImplicitVariable(string stName)
            : this(stName, "__LAZY")
        {
        }

        public ImplicitVariable(string stName, string stType)
        {
            Name = stName;
            Type = stType;
        }

        public string Name { get; }

        public string Type { get; }

        public LList<Attribute> Attributes
        {
            get { return new LList<Attribute>(_attributes); }
        }

        public void AddAttribute(Attribute attribute)
        {
            _attributes.Add(attribute);
        }
    }
}
