/*
 * Builds the message for a parameter group flagged as defined multiple times. The full text names
 * the device, the group, its PGN and its transmit destination, while the tooltip keeps only the
 * PGN and the destination.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors.PGErrors
{
    internal class DoublePGError : PgErrorBase
    {
        public DoublePGError(int nProjectHandle, System.Guid objectGuid, bool bCompileMessage, 
            List<ConfigParameterGroup> pgList, ConfigParameterGroup pg) :
            base(nProjectHandle, objectGuid, bCompileMessage, pgList, pg)
        { }

        public override string Text
        {
            get
            {
                return string.Format(ErrorTexts.MultiplePGNDefinition, DeviceName, _pg.sName, _pg.uiPGN, _pg.TxSettings.Destination);
            }
        }

        public override string Tooltip
        {
            get
            {
                return string.Format(ErrorTexts.MultiplePGNDefinitionTooltip, _pg.uiPGN, _pg.TxSettings.Destination);
            }
        }
        public override Severity Severity
        {
            // Always an error, whereas the signal-level messages alongside it are warnings.
            get { return Severity.Error; }
        }
    }
}
