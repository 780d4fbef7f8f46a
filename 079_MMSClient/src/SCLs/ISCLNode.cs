/*
 * Pairs an IED TreeView with its SCL object; both properties are get-only.
 */
namespace MMS.Client.SCLs
{
    using System.Windows.Forms;
    using MMS.Client.Serializers;

    public interface ISCLNode
    {
        TreeView IedNodes { get; }
         
        SCL Scl { get; }
    }
}
