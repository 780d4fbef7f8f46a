namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// A pragma attribute of an implicit variable, as {attribute 'hide'}.
    /// </summary>
    public class Attribute
    {
        public Attribute(string stName)
        {
            Name = stName;
        }

        public string Name { get; }
    }
}
