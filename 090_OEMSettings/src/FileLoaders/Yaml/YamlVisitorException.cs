/*
 * Exception raised while walking YAML. The node-taking constructors require a non-null node and
 * keep it in Node, which stays null for the other constructors.
 */
using System;
using YamlDotNet.RepresentationModel;
using CommunityToolkit.Diagnostics;

namespace OEMSettings.FileLoaders.Yaml
{
    public class YamlVisitorException : Exception
    {
        public YamlVisitorException()
        {
        }

        public YamlVisitorException(string? message) : base(message)
        {
        }

        public YamlVisitorException(string? message, Exception? innerException) : base(message, innerException)
        {
        }

        public YamlVisitorException(YamlNode node, string message) : this(node, message, null) { }

        public YamlVisitorException(YamlNode node, string message, Exception? innerException) : base(message, innerException)
        {
            // Guard throws before Node is assigned, so a null node fails construction itself.
            Guard.IsNotNull(node, nameof(node));

            Node = node;
        }

        public YamlNode Node { get; }
    }
}
