namespace Evsatro.DiagramEditor.Licensing
{
    using PELTELOR.ElreVia.Core.Components;
    using Key;

    /// <summary>
    /// The licensed features (a system instance): each needs a valid licence key of a product
    /// beyond the Lite one; without a licence none is allowed.
    /// </summary>
    [TypeGuid("{7C1D6A0E-3B6E-4F0D-9C43-5A2D1E8B0631}")]
    [SystemInterface("Evsatro.DiagramEditor.Licensing.ILicenseFeatures")]
    public class LicenseFeatures : ILicenseFeatures
    {
        public bool IsBusExpansionAllowed()
        {
            return IsLicensedBeyondLite();
        }

        public bool IsSafetyImportAllowed()
        {
            return IsLicensedBeyondLite();
        }

        public bool IsDnp3ProtocolAllowed()
        {
            return IsLicensedBeyondLite();
        }

        public bool IsIec61850Allowed()
        {
            return IsLicensedBeyondLite();
        }

        public bool IsXtormNicTeamingAllowed()
        {
            return IsLicensedBeyondLite();
        }

        private static bool IsLicensedBeyondLite()
        {
            LicenseKey license = SoftwareInformation.Instance.License;

            return license != null && license.IsValid && license.ProductCode != null && license.ProductCode != ProductInformation.Lite;
        }
    }
}
