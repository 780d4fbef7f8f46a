using System.Xml.Linq;
using CodeObject;
using PELTELOR.ElreVia.Core.Device;

namespace TargetWizard.Services
{
    /// <summary>
    /// Add device to project.
    /// </summary>
    public interface IAddDevice
    {
        /// <summary>
        /// Adds the device to the parent specifed by the reference. 
        /// </summary>
        /// <param name="parentRef">The parent reference.</param>
        /// <param name="deviceXml">The xml containing the device information</param>
        /// <returns>The element reference of the added device, otherwise <see langword="null"/>.</returns>
        ObjectRef Execute(
            ObjectRef parentRef,
            XElement deviceXml);

        /// <summary>
        /// Adds the device to the parent specifed by the reference. 
        /// </summary>
        /// <param name="parentRef">The parent reference.</param>
        /// <param name="deviceXml">The xml containing the device information</param>
        /// <param name="deviceIdentification">The device identification of the device to create.</param>
        /// <returns>The element reference of the added device, otherwise <see langword="null"/>.</returns>
        ObjectRef Execute(
            ObjectRef parentRef,
            XElement deviceXml,
            IDeviceIdentification deviceIdentification);
    }
}
