namespace PELTELOR.ElreVia.CANopenCommon
{
    /// <summary>
    /// A label node of an SRDO mapping tree: the plain or the inverse object of a mapping.
    /// </summary>
    public interface ISrdoMappingLabelDecorator
    {
        bool IsPlainObject { get; }
    }
}
