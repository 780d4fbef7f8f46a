/*
 * Resolves a backslash-separated path to a node in the cached SCL tree for a given object stub.
 * The walk starts at the IED nodes of that cache. Each path segment selects a child by
 * case-insensitive text match, and the walk descends one level per segment.
 */
namespace MMS.Client.Types
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using MMS.Client.SCLs;

    [TypeGuid("{DAEE9630-3AC1-4088-9559-9724E4C4A557}")]
    public class TypeProvider : ITypeProvider
    {
        /// <summary>
        /// Returns null for a blank path, for a missing SCL cache, or when any segment finds no
        /// match. Otherwise it returns the node matched by the last segment.
        /// </summary>
        public TreeNode FindNodeByFullPath(IMetaObjectStub referenceStub, string fullPath)
        {
            if (string.IsNullOrWhiteSpace(fullPath))
            {
                return null;
            }

            var sclNode = AP.Deps.SCLProvider.GetSclNodeCacheFrom(referenceStub);
            if (sclNode == null)
            {
                return null;
            }

            TreeNodeCollection currentNodes = sclNode.IedNodes.Nodes;
            TreeNode currentNode = null;

            // Each segment must match a node at the next depth. For example, "IED1\LD0" finds IED1
            // among the IED nodes and then LD0 among IED1's children. A doubled separator produces
            // an empty segment, which matches only a node with empty text.
            var nodeParts = fullPath.Split('\\');
            foreach (var node in nodeParts)
            {
                currentNode = this.GetCurrentNode(currentNodes, node);
                if (currentNode == null)
                {
                    return null;
                }

                currentNodes = currentNode.Nodes;
            }

            return currentNode;
        }

        private TreeNode GetCurrentNode(TreeNodeCollection currentNodes, string node)
        {
            // When siblings have the same text ignoring case, the first one in collection order is
            // returned.
            return currentNodes.Cast<TreeNode>().FirstOrDefault(n =>
                n.Text.Equals(node, StringComparison.OrdinalIgnoreCase));
        }
    }
}
