/*
 * Implemented by objects that expose a single mapping variable for reading.
 */
namespace DeviceBinding.Mappings
{
    public interface IHasMappingVariable
    {
        IMappingVariable MappingVariable { get; }
    }
}
