/*
 * Read-only holder for one logical node's name, text and index, kept as raw strings from the XML,
 * any of which may be null.
 */
namespace Hadron.Iec61850
{
    public class LogicalNode
    {
        public LogicalNode(string nodeName, string nodeText, string sLNIndex)
        {
            NodeName = nodeName;
            NodeText = nodeText;
            SLNIndex = sLNIndex;
        }

        public string NodeName { get; }
        public string NodeText { get; }
        public string SLNIndex { get; }
    }
}
