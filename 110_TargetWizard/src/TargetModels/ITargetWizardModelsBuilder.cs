/*
 * Registers one target model per AddModel call; category, unavailability reason, series and
 * options default to null.
 */
using PELTELOR.ElreVia.Core.Device;

namespace TargetWizard.TargetModels
{
    public interface ITargetWizardModelsBuilder
    {
        void AddModel(string name, string shortName, string detailedName, IDeviceIdentification identification, string description, string category = null, string unavailableReason = null, string series = null, object[] options = null);
    }
}
