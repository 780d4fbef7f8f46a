/*
 * A CAN object dictionary filled from CODB entries and used as a profile. AddCODBObject builds
 * simple or structured objects, drops those with unsupported data types, records which
 * index/sub-index pairs are mandatory, resolves COB-ID formulas against the slave's node ID and
 * stores the result. GetObject returns the result of Clone and serves any missing sub-index of an
 * ARRAY object from its sub-index 1. IsMandatoryObject answers from the recorded pairs.
 */
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>
    /// Class which defines a Profile from ElreVia
    /// </summary>
    public class ProfileDatabase : CANObjectDictionary
    {
        /// <summary>
        /// Supplies the node ID used to resolve COB-ID formulas in default values.
        /// </summary>
        private readonly CANSlaveParameter _slaveParams;
        /// <summary>
        /// Index and sub-index pairs of entries marked mandatory, filled as entries are added and
        /// compared by value.
        /// </summary>
        private readonly HashSet<Tuple<uint, int>> _hsMandadoryObjects;

        public ProfileDatabase(CANSlaveParameter slaveParams)
            : base()
        {
            _slaveParams = slaveParams;
            _hsMandadoryObjects = new HashSet<Tuple<uint, int>>();
        }

        #region new Loading Code

        public IODObject AddCODBObject(CODBEntry entry, ObjectOwner owner)
        {
            IODObject profileObject = null;
            try
            {
                // An entry becomes a simple object when it has its own sub-index or no children;
                // otherwise a structured object is built from its children, and one unsupported
                // sub-object type rejects the whole object.
                if (entry.iSubIndex >= 0 || entry.lChilds.Count == 0)
                {
                    profileObject = new SimpleObject(entry, owner);
                    ISimpleObject simpleObj = profileObject as ISimpleObject;
                    if (!SupportedDataTypes.Contains(simpleObj.DataType))
                    {
                        profileObject = null;
                    }
                }
                else
                {
                    profileObject = new StructuredObject(entry, owner, false);
                    foreach (ISimpleObject subObj in (profileObject as IStructuredObject).SubObjectList)
                    {
                        if (!SupportedDataTypes.Contains(subObj.DataType))
                        {
                            profileObject = null;
                            break;
                        }
                    }
                }

                // Mandatory pairs are recorded even when the object was rejected above, so
                // IsMandatoryObject can report entries that were never added.
                if (entry.eObjectKind == ObjectKind.MANDATORY)
                {
                    _hsMandadoryObjects.Add(new Tuple<uint, int>(entry.uiIndex, entry.iSubIndex));
                }
                entry.lChilds.Values.ToList().ForEach(subentry =>
                {
                    if (subentry.eObjectKind == ObjectKind.MANDATORY)
                    {
                        _hsMandadoryObjects.Add(new Tuple<uint, int>(subentry.uiIndex, subentry.iSubIndex));
                    }
                });

                if (profileObject != null)
                {
                    if (profileObject is IStructuredObject)
                    {
                        (profileObject as IStructuredObject).SubObjectList.ToList().ForEach(CheckAndChangeCODBObject);
                    }
                    else
                    {
                        CheckAndChangeCODBObject(profileObject as ISimpleObject);
                    }
                    AddObject(profileObject);
                }
            }
            catch
            {
            }
            // Exceptions are swallowed, so the return is whatever profileObject held when one
            // occurred.
            return profileObject;
        }

        #endregion

        /// <summary>
        /// Example: if ARRAY 0x6000 stores only sub-index 1, asking for (0x6000, 5) returns the
        /// clone of sub-index 1 with its SubIndex set to 5.
        /// </summary>
        public override IODObject GetObject(uint uiIndex, int iSubIndex)
        {
            IODObject profileObj = base.GetObject(uiIndex, iSubIndex);    
            if(iSubIndex >= 0 && profileObj == null)
            {
                IODObject parentObject = base.GetObject(uiIndex, -1);
                if(parentObject != null && parentObject.ObjectType == ObjectTypes.ARRAY)
                {
                    IStructuredObject structuredObj = parentObject as IStructuredObject;
                    if (structuredObj != null)
                        profileObj = structuredObj.SubObjectList.GetSubObject(1);
                }
            }
            if (profileObj != null)
            {
                profileObj = (IODObject)profileObj.Clone();
                if (profileObj != null && profileObj is ISimpleObject)
                    (profileObj as ISimpleObject).SubIndex = iSubIndex;
            }
            
            return profileObj;
        }

        #region privates

        private void CheckAndChangeCODBObject(ISimpleObject simpleObject)
        {
            bool bFormula;
            uint uiCOBID;

            if (COBIDFormulaParser.NeedsCalculation(simpleObject.DefaultValue, out bFormula) && bFormula &&
                COBIDFormulaParser.CalculateCOBID(_slaveParams.uiNodeID, simpleObject.DefaultValue, out uiCOBID))
            {
                // A resolved formula is written back as 0x plus uppercase hex, e.g. a result of
                // 389 gives 0x185.
                simpleObject.DefaultValue = "0x" + uiCOBID.ToString("X");
            }
        }

        #endregion

        /// <summary>
        /// Exact pair match: a whole object is found only with the sub-index its entry carried.
        /// </summary>
        public bool IsMandatoryObject(uint uiIndex, int iSubIdx)
        {
            return _hsMandadoryObjects.Contains(new Tuple<uint, int>(uiIndex, iSubIdx));
        }

    }
}
