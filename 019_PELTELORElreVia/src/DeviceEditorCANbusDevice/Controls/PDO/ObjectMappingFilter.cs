/*
 * Predicates deciding which object-dictionary entries may be offered for mapping into receive or
 * transmit PDOs. Both reject indexes 0x1400 to 0x1BFF and any owner other than User or EDS. A
 * structured object is accepted only if at least one of its sub-objects passes the same predicate,
 * checked recursively. A simple object is accepted by its access type plus a PDO-compatible data
 * type, and the two predicates differ only in which access types they accept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PDO
{
    public static class ObjectMappingFilter
    {
        /// <summary>
        /// Receive filter: simple objects need RW, RWW or WO access.
        /// </summary>
        public static bool RPDOMappingFilter(IODObject obj)
        {
            //-------------------------------------
            // according DS301 V4.0 Page12
            // standard objects shouldn't appear in list
            //-------------------------------------
            if (obj.Index >= 0x1400 && obj.Index <= 0x1BFF)
                return false;


            if (obj.Owner == ObjectOwner.User || obj.Owner == ObjectOwner.EDS)
            {
                if (obj is IStructuredObject)
                {
                    // A structured object is listed when any sub-object could itself be mapped; if
                    // every sub-object fails, the list is empty and the result is false.
                    List<ISimpleObject> lstSimpleObject = new List<ISimpleObject>((obj as IStructuredObject).SubObjectList.Where(RPDOMappingFilter));
                    return (lstSimpleObject.Count > 0);
                }
                else if (obj is ISimpleObject)
                {
                    ISimpleObject simpObj = obj as ISimpleObject;
                    return ((simpObj.AccessType == AccessTypes.ACCESS_RW ||
                             simpObj.AccessType == AccessTypes.ACCESS_RWW ||
                             simpObj.AccessType == AccessTypes.ACCESS_WO)  
                             &&(simpObj.DataType.IsPDOMappingCompatible()));
                }
            }
            // Objects of other owners, or ones that are neither simple nor structured, are never
            // offered.
            return false;
        }

        public static bool TPDOMappingFilter(IODObject obj)
        {
            //-------------------------------------
            // according DS301 V4.0 Page12
            // standard objects shouldn't appear in list
            //-------------------------------------
            if (obj.Index >= 0x1400 && obj.Index <= 0x1BFF)
                return false;

            if (obj.Owner == ObjectOwner.User || obj.Owner == ObjectOwner.EDS)
            {
                if (obj is IStructuredObject)
                {
                    List<ISimpleObject> lstSimpleObject = new List<ISimpleObject>((obj as IStructuredObject).SubObjectList.Where(TPDOMappingFilter));
                    return (lstSimpleObject.Count > 0);
                }
                else if (obj is ISimpleObject)
                {
                    ISimpleObject simpObj = obj as ISimpleObject;
                    // The transmit filter accepts NoAccess, RW and RWR, but not the WO or RWW
                    // types that the receive filter allows.
                    return ((simpObj.AccessType == AccessTypes.NoAccess       ||
                             simpObj.AccessType == AccessTypes.ACCESS_RW      ||
                             simpObj.AccessType == AccessTypes.ACCESS_RWR)                             
                             && simpObj.DataType.IsPDOMappingCompatible());
                }
            }
            return false;
        }
    }
}
