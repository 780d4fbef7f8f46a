using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace HartWizard
{
    /// <summary>
    /// Offers the HART wizard under applications that run on a controller, whose local bus or
    /// PROFIBUS modules the generated program reads.
    /// </summary>
    [TypeGuid("{5B1E3C2A-7D94-4F0E-8A61-2C9F4E7B1D38}")]
    public class HartWizardConstraints : IHartWizardConstraints
    {
        public bool ShouldEnableHartWizardFeature(IMetaObjectStub applicationStub)
        {
            return CodeObject.Finder.GetPlcDeviceFrom(applicationStub) != null;
        }
    }
}
