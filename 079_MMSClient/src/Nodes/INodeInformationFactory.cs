/*
 * Contract building a NodeInformation from a path and any reference-type tag.
 */
namespace MMS.Client.Nodes
{
    public interface INodeInformationFactory
    {
        NodeInformation Create<T>(string path, T tag)
            where T : class;
    }
}
