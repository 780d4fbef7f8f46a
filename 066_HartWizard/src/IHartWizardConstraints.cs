using PELTELOR.ElreVia.Core.Objects;

namespace HartWizard
{
    /// <summary>
    /// Decides whether the HART wizard is offered under an application.
    /// </summary>
    public interface IHartWizardConstraints
    {
        bool ShouldEnableHartWizardFeature(IMetaObjectStub applicationStub);
    }
}
