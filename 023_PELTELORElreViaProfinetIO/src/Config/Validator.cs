using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Checks one kind of configuration and adds its findings to a list.
    /// </summary>
    internal abstract class Validator<T>
    {
        internal abstract void Validate(T config, List<ValidationResult> validationResults);
    }
}
