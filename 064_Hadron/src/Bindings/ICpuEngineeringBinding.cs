/*
 * Declares the contract for a CPU engineering binding: input and engineering variable names, each
 * with array dimensions. The input bounds are long; the engineering bounds are float.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using DeviceBinding;
using DeviceBinding.Mappings;
using System.Collections.Generic;

namespace Hadron.Bindings
{    
    public interface ICpuEngineeringBinding : IDeviceBinding, IDeviceIndexed, IPropertyReload
    {
        string Input { get; set; }
        string Engineering { get; set; }
        long InputMin { get; set; }
        long InputMax { get; set; }
        float EngMin { get; set; }
        float EngMax { get; set; }        
        IReadOnlyList<IArrayDimension> EngArrayDimensions { get; }
        IReadOnlyList<IArrayDimension> InputArrayDimensions { get; }
    }
}
