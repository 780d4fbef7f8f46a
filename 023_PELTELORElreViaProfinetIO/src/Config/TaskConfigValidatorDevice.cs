using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Checks that a controller working as a PROFINET device has its own module, which the task
    /// configuration exchanges the I/O data through.
    /// </summary>
    internal class TaskConfigValidatorDevice : Validator<DeviceConfig>
    {
        internal override void Validate(DeviceConfig config, List<ValidationResult> validationResults)
        {
            if (config != null && config.module == null)
            {
                validationResults.Add(new ValidationResult(config.ethernetAdpaterGUID, ValidationRes.ErrorSubmoduleMissing, ValidationPos.None));
            }
        }
    }
}
