namespace NextoSystem
{
    /// <summary>
    /// Redundancy queries of the controller family, handed to the plug-ins through their
    /// dependencies.
    /// </summary>
    public interface IRedundancyHelper
    {
    }
}
