using System;
using ImportExport.Attributes;

namespace ImportExport
{
    /// <summary>
    /// Interface for type informations for additional text strings, that are exported with the
    /// device type.
    /// The interface also provides methods, that are needed for finding a device=parameter=connector
    /// pair during import .
    /// </summary>
    public interface IExportableExtraParameters : IDeviceExportableExtraData
    {
        /// <summary>
        /// Method, which is called during export or import, to find the full textid,by 
        /// combining the name with the connectorId and the parameterId. The 
        ///parameterId is the original parameterId before the export.
        /// Between the name and the ids is an underscore, the ids are in hex format. For 
        /// parameters without any connector the connectorId is 0xffffffff.
        /// Example: '_FLASH_MODE_CH2_00b6' for a parameter with the name 'FLASH_MODE' in the 
        /// connector with the id=2 and the parameterId = '00b6'.
        /// Example2: '_FW_VERSION_FFFFFFFF_0009' for a parameter with the name 'FW_VERSION' , 
        /// not connected to a connector with the parameter id = '0009'.
        /// </summary>
        /// <param name="name">Name of the extra data (e.g. 'FLASH_MODE')</param>
        /// <param name="connectorId">Original id of the connector</param>
        /// <param name="parameterId">Original id of the parameter</param>
        void AddParameter(string name, int connectorId, long parameterId);

        /// <summary>
        /// Method, which is called during export or import, to find the full textid,by 
        /// combining the name with the connectorId and the parameterId. The 
        ///parameterId is the original parameter id before the export.
        /// Between the name and the ids is an underscore, the ids are in hex format. For 
        /// parameters without any connector the connectorId is 0xffffffff.
        /// </summary>
        /// <param name="name">Name of the extra data (e.g. 'FM_OFFSETS')</param>
        /// <param name="connectorId">Original id of the connector</param>
        /// <param name="parameterId">Original id of the parameter</param>
        /// <param name="subElements">Comma separated list of subelement names</param>
        void AddParameter(string name, int connectorId, long parameterId, string subElements);

        /// <summary>
        /// Method, which is called during export or import, to find the full textid,by 
        /// combining the name with the connectorId and the parameterId. The 
        ///parameterId is the original parameterId before the export.
        /// Between the name and the ids is an underscore, the ids are in hex format. For 
        /// parameters without any connector the connectorId is 0xffffffff.
        /// Example: '_FLASH_MODE_CH2_00b6' for a parameter with the name 'FLASH_MODE' in the 
        /// connector with the id=2 and the parameterId = '00b6'.
        /// Example2: '_FW_VERSION_FFFFFFFF_0009' for a parameter with the name 'FW_VERSION' , 
        /// not connected to a connector with the parameter id = '0009'.
        /// </summary>
        /// <param name="name">Name of the extra data (e.g. 'FLASH_MODE')</param>
        /// <param name="dataType">Type of the extra data (e.g. 'ushort')</param>
        /// <param name="connectorId">Original id of the connector</param>
        /// <param name="parameterId">Original id of the parameter</param>
        void AddParameter(string name, Type dataType, int connectorId, long parameterId);

        /// <summary>
        /// Method, which is called during export or import, to find the full textid,by 
        /// combining the name with the connectorId and the parameterId. The 
        ///parameterId is the original parameter id before the export.
        /// Between the name and the ids is an underscore, the ids are in hex format. For 
        /// parameters without any connector the connectorId is 0xffffffff.
        /// </summary>
        /// <param name="name">Name of the extra data (e.g. 'FM_OFFSETS')</param>
        /// <param name="dataType">Type of the extra data (e.g. 'ushort')</param>
        /// <param name="connectorId">Original id of the connector</param>
        /// <param name="parameterId">Original id of the parameter</param>
        /// <param name="subElements">Comma separated list of subelement names</param>
        void AddParameter(string name, Type dataType, int connectorId, long parameterId,string subElements);  
    }
}
