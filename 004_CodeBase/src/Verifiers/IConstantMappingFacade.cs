/*
 * Facade over a constant mapping. It exposes the value variable, object type, mapping variable and
 * whether a constant is accepted, for the device binding passed to SetDeviceBinding.
 */
using PELTELOR.ElreVia.Core.Objects;
using DeviceBinding;
using DeviceBinding.Mappings;

namespace CodeBase.Verifiers
{
    public interface IConstantMappingFacade
    {
        string ValueVariable { get; }

        string ObjectType { get; }

        string ObjectTypeName { get; }

        IMappingVariable MappingVariable { get; }

        bool IsAcceptConstant { get; }

        void SetDeviceBinding(IDeviceBinding deviceBinding);
    }
}
