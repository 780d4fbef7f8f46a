namespace Evsatro.DiagramEditor.Licensing
{
    /// <summary>
    /// The features of the diagram editor that the licence in use allows.
    /// </summary>
    public interface ILicenseFeatures
    {
        bool IsBusExpansionAllowed();

        bool IsSafetyImportAllowed();

        bool IsDnp3ProtocolAllowed();

        bool IsIec61850Allowed();

        bool IsXtormNicTeamingAllowed();
    }
}
