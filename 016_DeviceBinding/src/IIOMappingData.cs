/*
 * Holds the text fields of one I/O mapping entry, such as variable, channel, address and type. A
 * read-only delimiter character sits beside IndexOffset.
 */
namespace DeviceBinding
{
    public interface IIOMappingData
    {
        char IndexOffsetDelimiter { get; }
        
        string IndexOffset { get; set; }

        string Variable { get; set; }
        
        string Mapping { get; set; }
        
        bool IsCreateVariable { get; set; }
        
        string Channel { get; set; }
        
        string Address { get; set; }
        
        string Description { get; set; }
        
        string Type { get; set; }
        
        string Unit { get; set; }
    }
}
