/*
 * Tells whether a backslash-separated path exists in a device's cached SCL tree, starting at the
 * IED nodes level. The path is split into segment names and matched depth-first by exact node
 * text. A missing cache or IED node collection gives false.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;

namespace MMS.Client.IEDs.Verifiers
{
    [TypeGuid("B4F3A8D2-1C5E-4F0B-9A6C-7F3D5E8B2A1C")]
    public class VerifyIEDProperty : IVerifyIEDProperty
    {
        public bool IsNodePathExistsInSclFile(IMetaObjectStub deviceStub, string propertyValue)
        {
            var sclNode = AP.Deps.SCLProvider.GetSclNodeCacheFrom(deviceStub);
            // An empty value splits into one empty segment, which only a node with empty text
            // would match.
            var nodes = propertyValue.Split('\\');
            return PathExistsInTree(0, nodes, sclNode?.IedNodes?.Nodes);
        }

        private bool PathExistsInTree(int index, string[] nodes, TreeNodeCollection nodeCollection)
        {
            if (nodeCollection == null)
                return false;

            if (index >= nodes.Length)
                return true;

            var targetNodeName = nodes[index];

            foreach (TreeNode node in nodeCollection)
            {
                if (node.Text == targetNodeName)
                {
                    if (PathExistsInTree(index + 1, nodes, node.Nodes))
                        return true;
                }
            }

            return false;
        }
    }
}
