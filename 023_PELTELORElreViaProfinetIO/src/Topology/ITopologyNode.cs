namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    /// <summary>
    /// A row of the topology editor (a station or one of its ports).
    /// </summary>
    internal interface ITopologyNode
    {
        bool Expanded { get; set; }
    }
}
