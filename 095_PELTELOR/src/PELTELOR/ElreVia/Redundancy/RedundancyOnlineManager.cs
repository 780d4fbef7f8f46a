using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Factory for <see cref="IRedundancyServiceHandler"/> objects
    /// </summary>
    [TypeGuid("{9BDC15F9-933F-4813-ADA8-092CB7C20CA6}")]
    [SystemInterface("PELTELOR.ElreVia.Redundancy.IRedundancyOnlineManager")]
    public class RedundancyOnlineManager : IRedundancyOnlineManager
    {
        /// <summary>
        /// Standard constructor of the class.
        /// </summary>
        public RedundancyOnlineManager()
        {
        }

        /// <summary>
        /// Creates a new <see cref="IRedundancyServiceHandler"/> instance.
        /// </summary>
        /// <param name="onlineDevice">The <see cref="IOnlineDevice"/> of the service handler instance.</param>
        /// <returns>The created Service handler.</returns>
        public IRedundancyServiceHandler CreateRedundancyServiceHandler(IOnlineDevice onlineDevice)
        {
            // Every call creates a new handler bound to the given online device, and onlineDevice
            // is passed on without a null check here.
            return new RedundancyServiceHandler(onlineDevice);
        }
    }
}
