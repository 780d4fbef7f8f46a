namespace CodeBase.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using CodeObject;
    using NetExtensions;

    /// <summary>Defines the <see cref="PSNodeExtension" /> class used to customize standard ELREVIA <see cref="IPSNode"/> object.</summary>
    public static class PSNodeExtension
    {
        /// <summary>
        /// By default the start node is included and the walk stops at a PLC device.
        /// </summary>
        internal const ParentOptions DefaultParentOptions = ParentOptions.IncludeStart | ParentOptions.UsePlc;

        /// <summary>
        /// Get the ancestors of this PS Node.
        /// </summary>
        /// <param name="startNode">Node to retrieve the ancestors from.</param>
        /// <param name="parentOptions">
        /// Options to ignore parent or PLC device instance.
        /// </param>
        /// <returns>
        /// Return the ancestors of this PS Node, empty if the node is null.
        /// </returns>
        public static IEnumerable<IPSNode> GetAncestors(this IPSNode startNode, ParentOptions parentOptions = DefaultParentOptions)
        {
            if (startNode == null)
            {
                yield break;
            }

            bool includeParent = parentOptions.HasFlag(ParentOptions.IncludeStart);
            bool usePlc = parentOptions.HasFlag(ParentOptions.UsePlc);

            if (includeParent)
            {
                yield return startNode;
            }

            // A PLC device ends the upward walk after being yielded, so ancestors above the PLC
            // are not listed.
            if (usePlc && Devicer.IsPlcDevice(startNode.GetObject(false) as IDeviceObject))
            {
                yield break;
            }

            // IncludeParent is forced for the recursion so every ancestor after the start node is
            // yielded.
            ParentOptions nextParentOptions = ParentOptions.IncludeStart | parentOptions;

            // The walk ends when ParentNode is null, because the recursive call then yields
            // nothing.
            foreach (var parentNode in startNode.ParentNode.GetAncestors(nextParentOptions))
            {
                yield return parentNode;
            }
        }

        /// <summary>
        /// Yields the nodes below startNode depth-first; a node rejected by includeNode is dropped
        /// together with its whole subtree.
        /// </summary>
        public static IEnumerable<IPSNode> GetDescendants(this IPSNode startNode, Func<IPSNode, bool> includeNode,
                                                ParentOptions parentOptions = DefaultParentOptions)
        {
            // includeNode is checked before startNode, so a null filter fails even when the node
            // is null.
            includeNode.RequireArgNotNull(nameof(includeNode));

            if (startNode == null)
            {
                yield break;
            }

            bool includeParent = parentOptions.HasFlag(ParentOptions.IncludeStart);
            bool usePlc = parentOptions.HasFlag(ParentOptions.UsePlc);

            if (includeParent)
            {
                // The start node is tested only when it is included; with IncludeParent unset it
                // is never filtered.
                if (!includeNode(startNode))
                {
                    yield break;
                }

                yield return startNode;
            }

            ParentOptions nextParentOptions = ParentOptions.IncludeStart | parentOptions;

            // With ConsiderPlc set, child PLC devices and everything below them are skipped; the
            // start node itself is not checked.
            var children = startNode.GetNodes().Where(n => n != null)
                                               .Where(n => !usePlc || !Devicer.IsPlcDevice(n.GetObject(false) as IDeviceObject))
                                               .SelectMany(child => child.GetDescendants(includeNode, nextParentOptions));

            foreach (var child in children)
            {
                yield return child;
            }
        }

        /// <summary>Determines whether this instance is type the specified TObject.</summary>
        /// <typeparam name="TObject">The type of the object.</typeparam>
        /// <param name="node">The node.</param>
        /// <returns>Returns true or false.</returns>
        public static bool IsType<TObject>(this IPSNode node)
        {
            // True for null only never; the check also passes for object types that derive from
            // TObject.
            return node != null && typeof(TObject).IsAssignableFrom(node.ObjectType);
        }
    }
}
