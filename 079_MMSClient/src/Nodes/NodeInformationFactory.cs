/*
 * Builds a NodeInformation from a tree-node tag. DA and BDA tags each use their own constructor
 * overload, and any other tag type gives null.
 */
namespace MMS.Client.Nodes
{
    using PELTELOR.ElreVia.Core.Components;
    using MMS.Client.Serializers;

    [TypeGuid("{208E86BA-0924-4A84-83A1-885372F8FAFB}")]
    public class NodeInformationFactory : INodeInformationFactory
    {
        public NodeInformation Create<T>(string path, T tag) where T : class
        {
            if (tag is DA daTag)
                return new NodeInformation(path, daTag);

            if (tag is BDA bdaTag)
                return new NodeInformation(path, bdaTag);

            return null;
        }
    }
}
