using PELTELOR.ElreVia.EdsFiles;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Hands out implicit SDOs taken from a reference list, each stored entry at most once, and
    /// builds a read-only implicit default when no stored entry matches.
    /// </summary>
    public class ImplicitSDOFactory
    {
        /// <summary>
        /// Only IMPLICIT entries, grouped by index; lists shrink as entries are handed out.
        /// </summary>
        Dictionary<UInt32, List<ODObject>> _dtImplicitSDOsByIndex;

        public ImplicitSDOFactory(List<ODObject> lReferenceSDOList)
        {
            CreateImplicitSDODictionary(lReferenceSDOList);
        }

        /// <summary>
        /// A stored match is removed before returning, so a second call with the same index and
        /// subindex gets a fresh default unless the reference list held that pair twice.
        /// </summary>
        public ODObject CreateImplicitSDO(UInt32 uiIndex, UInt16 usSubIndex)
        {
            ODObject odResult = null;

            // 1) Look in out store for an ImplicitSDO with matching indices
            List<ODObject> l;
            // A missing index leaves l null, so the search is skipped and a default is built.
            _dtImplicitSDOsByIndex.TryGetValue(uiIndex, out l);
            if (l != null)
            {
                bool bFound = false;
                foreach (ODObject o in l)
                {
                    if (o.usSubIndex == usSubIndex)
                    {
                        odResult = o;
                        bFound = true;
                        break;
                    }
                }
                if (bFound)
                {
                    // Remove SDO as soon as it is used!
                    // How to solve possible problems: 
                    //e.g. 2 .cfm files (MappingRead.cfm, MappingWrite.cfm) referring to the same SDO in "CANbusMaster.CFG".
                    // Solution: Double entries (e.g. 2008h) in "CANbusMaster.CFG" do NOT cause a problem, because their entry numbers are different.
                    l.Remove(odResult);
                }
            }

            // 2) Create a new object if the implicit store didn't contain any SDO for the index
            if (odResult == null)
            {
                // The default is always ReadOnly and IMPLICIT; all other fields keep the ODObject
                // constructor values.
                odResult = new ODObject();
                odResult.uiIndex = uiIndex;
                odResult.usSubIndex = usSubIndex;
                odResult.eSDOType = SDOType.IMPLICIT;
                odResult.eAccessRights = AccessType.ReadOnly;
            }

            return odResult;
        }

        /// <summary>
        /// Replaces the store on each call; the reference list order is kept within each index, so
        /// the first matching entry is handed out first.
        /// </summary>
        Dictionary<UInt32, List<ODObject>> CreateImplicitSDODictionary(List<ODObject> lSDOs)
        {
            _dtImplicitSDOsByIndex = new Dictionary<uint, List<ODObject>>();
            foreach (ODObject o in lSDOs)
            {
                if (o.eSDOType == SDOType.IMPLICIT)
                {
                    List<ODObject> l;
                    if (!_dtImplicitSDOsByIndex.TryGetValue(o.uiIndex, out l))
                    {
                        l = new List<ODObject>();
                        _dtImplicitSDOsByIndex.Add(o.uiIndex, l);
                    }

                    l.Add(o);
                }
            }

            return _dtImplicitSDOsByIndex;
        }
    }
}
