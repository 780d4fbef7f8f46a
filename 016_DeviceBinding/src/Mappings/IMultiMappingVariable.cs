/*
 * Holds several variable names as one settable sequence.
 */
namespace DeviceBinding.Mappings
{
    using System.Collections.Generic;

    public interface IMultiMappingVariable
    {
        IEnumerable<string> Variables { get; set; }
    }
}
