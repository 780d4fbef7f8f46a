using PELTELOR.ElreVia.Core.Device;

namespace TargetWizard.TargetPages.SelectTargetPage.Factories
{
    /// <summary>
    /// Factory for target info.
    /// </summary>
    public interface ITargetInfoFactory
    {
        /// <summary>
        /// Loads the target info (xml).
        /// </summary>
        /// <param name="deviceIdentification">The device identification.</param>
        /// <returns>The target information XML.</returns>
        string Create(IDeviceIdentification deviceIdentification);
    }
}
