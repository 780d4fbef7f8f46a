using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SecurityAgent
{
	/// <summary>
	/// A security screen tab provider implementation.
    /// This class creates a new TabDeviceCertificates.
	/// </summary>
	[TypeGuid("{DD7B63B8-3D42-40A0-9106-7520E8FA0CF5}")]
    public class SecurityScreenTabProvider : ISecurityScreenTabProvider
    {
        /// <summary>
        /// Creates a new provider.
        /// </summary>
        public SecurityScreenTabProvider()
        {
        }


        #region ISecurityScreenTabProvider Members

        /// <summary>
        /// Serves the provider's security screen tabs.
        /// </summary>
        /// <returns>
        /// An array holding the provider's security screen tabs
        /// </returns>
        public ISecurityScreenTab[] ServeTabs()
        {
            // Each call builds a new array with a new TabDeviceCertificates, so callers never
            // share a tab instance.
            ISecurityScreenTab tab = new TabDeviceCertificates();
            return new ISecurityScreenTab[] { tab };
        }

        #endregion
    }
}
