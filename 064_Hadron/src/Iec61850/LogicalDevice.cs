/*
 * Turns a logical device XML element into a name and a sequence of logical nodes. Both helpers
 * tolerate a null element: the name becomes null and the node sequence empty.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Hadron.Iec61850
{
    public class LogicalDevice
    {
        public LogicalDevice(XElement logicalDeviveElement)
        {
            DeviceName = GetLogicalDeviceName(logicalDeviveElement);
            LogicalNodes = GetLogicalNodes(logicalDeviveElement);
        }

        public string DeviceName { get; }

        public IEnumerable<LogicalNode> LogicalNodes { get; }

        private string GetLogicalDeviceName(XElement logicalDeviveElement)
        {
            return logicalDeviveElement?.Element("DeviceName")?.Value;
        }

        /// <summary>
        /// Iterator: the element's LogicalNode children are read again on every enumeration of
        /// LogicalNodes, not once in the constructor.
        /// </summary>
        private IEnumerable<LogicalNode> GetLogicalNodes(XElement logicalDevice)
        {
            var logicalNodeElements = logicalDevice?.Elements("LogicalNode");

            if (logicalNodeElements != null)
            {
                foreach (var logicalNodeElement in logicalNodeElements)
                {
                    // A missing child element gives a null field; Verifier skips nodes whose index
                    // is null.
                    string nodeName = logicalNodeElement.Element("NodeName")?.Value;
                    string nodeText = logicalNodeElement.Element("NodeText")?.Value;
                    string sLNIndex = logicalNodeElement.Element("sLNIndex")?.Value;

                    yield return new LogicalNode(nodeName, nodeText, sLNIndex);
                }
            }
        }
    }
}
