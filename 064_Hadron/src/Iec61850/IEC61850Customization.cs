/*
 * Supplies the IEC 61850 editor with fixed settings: a code generator GUID, a default Ethernet
 * port string, and a rule for hiding node properties.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorIEC61850;
using System;
using System.Linq;

namespace Hadron.Iec61850
{
    [TypeGuid("{736FEDFE-6DE8-42AA-862A-F8AA59C33C72}")]
    class IEC61850Customization : IIEC61850Customization
    {
        public Guid CodeGenerator => new Guid("{3B3A54BC-322C-4700-BB0B-19862C411C89}");

        public string DefaultEthernetPort => "01-0C-CD-01-01-01";

        public bool HideNodeProperty(string stPropertyName, object tnCurrentAuswahlNodeR)
        {
            var nodeType = tnCurrentAuswahlNodeR.GetType();
            // For server nodes, hides every property except those whose name contains sServerName;
            // nodes of other types show all properties.
            return typeof(IServer).IsAssignableFrom(nodeType) && !stPropertyName.Contains("sServerName");
        }
    }
}
