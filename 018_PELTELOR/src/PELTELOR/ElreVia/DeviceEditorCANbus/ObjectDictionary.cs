/*
 * Holds object dictionary entries as per-index lists of ODObject subentries, stored both in a
 * dictionary keyed by index for lookup and in ObjectList for ordered traversal. AddObject fills
 * both stores and marks the list unsorted, and SortedObjectList sorts it in place with
 * SDOArrayComparer only when it is next read. Lookups by index go through a one-entry cache of the
 * last non-empty list returned. GetDeviceProfiles reads object 0x1000 and, for some values, up to
 * eight more objects to collect profile numbers, and SRDOMappingFinder is built over the same
 * dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;
using PELTELOR.ElreVia.CanEdsFile;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class ObjectDictionary
    {

        private MappingFinder _srdoMappingFinder;

        private readonly Dictionary<int, ArrayList> _dOD = new Dictionary<int, ArrayList>();
        private bool _bSorted;
        /// <summary>
        /// Matched by the uiIndex of its first element, so only non-empty lists are stored here,
        /// which keeps the [0] access valid.
        /// </summary>
        private ArrayList _lLastIndex;
        public ICanEdsFile EDSFile {get; set;}

        public ObjectDictionary()
        {
            MappingGranularity = 1;
        }

        public ObjectDictionary(uint uiMappingGranularity)
        {
            MappingGranularity = uiMappingGranularity;
        }

        public uint MappingGranularity { get; }

        public ArrayList ObjectList { get; } = new ArrayList();

        public ArrayList SortedObjectList
        {
            get
            {
                if (!_bSorted)
                {
                    ObjectList.Sort(new SDOArrayComparer());
                    _bSorted = true;
                }

                // Returns the same ArrayList as ObjectList, so sorting reorders ObjectList for
                // every holder of it.
                return ObjectList;
            }
        }

        public IList<ushort> GetDeviceProfiles()
        {
            IList<ushort> theList = new List<ushort>();
            try
            {
                ODObject o = GetObject(0x1000 /* 4096 */, 0);
                if (o == null) return theList;
                uint dt = o.GetUintDefaultValue();
                ushort theType = (ushort)(dt & 0xFFFF);

                //Determine whether we need to look for more device profiles
                //-- if it is a manufacturer specific profile, revision 1.1+, or multi-device profile, read additional device profiles
                bool me = (((dt & 0xFFFF0000) == 0xFFFF0000) || 
                    ( theType == 0x192 && (dt & 0xFFFF0000) == 0x0FFF0000));
                theList.Add(theType);

                if (!me) return theList;
                for (int i = 0; i <= 7; i++)
                {
                    // Steps by 0x800: i = 0 gives 0x67FF, i = 1 gives 0x6FFF, up to i = 7 at
                    // 0x9FFF; the loop stops at the first missing object.
                    int index = 0x67FF /* 26623 */ + i * 0x800 /* 2048 */;
                    o = GetObject(index, 0);
                    if (o == null) break;
                    theType = (ushort)(o.GetUintDefaultValue() & 0xFFFF);
                    if (i == 0)
                    {
                        // The first extra object only replaces a zero type from 0x1000; a non-zero
                        // type there is kept and this value is dropped.
                        if (theList[0] == 0)
                            theList[0] = theType;
                    }
                    else
                        theList.Add(theType);
                }
                return theList;
            }
            catch
            {
            }
            // Reached only after an exception was swallowed, returning whatever types were
            // gathered before it.
            return theList;
        }

        public ArrayList GetObject(int iIndex)
        {
            if (_lLastIndex != null && ((ODObject)_lLastIndex[0]).uiIndex == iIndex)
                return _lLastIndex;
            if (!_dOD.TryGetValue(iIndex, out ArrayList arr))
                return null;
            if (arr.Count > 0)
                _lLastIndex = arr;
            return arr;
        }

        public ODObject GetObject(int iIndex, byte bySubindex)
        {
            ArrayList lST;

            if (_lLastIndex != null && ((ODObject)_lLastIndex[0]).uiIndex == iIndex)
            {
                lST = _lLastIndex;
            }
            else
            {
                lST = GetObject(iIndex);
            }

            if (lST == null) return null;
            if (lST.Count > 0)
            {
                _lLastIndex = lST;
            }

            // Linear scan of the subentries; the first with a matching subindex wins, and null
            // means none matched.
            foreach (ODObject od in lST)
            {
                if (od.usSubIndex == bySubindex)
                {
                    return od;
                }
            }

            return null;
        }


        public void AddObject(int iIndex, ArrayList item)
        {
            _bSorted = false;
            ObjectList.Add(item);
            // ObjectList is updated before this, so a duplicate index throws here after ObjectList
            // already holds the new item.
            _dOD.Add(iIndex, item);
        }

        public MappingFinder SRDOMappingFinder
        {
            get
            {
                if (_srdoMappingFinder == null)
                {
                    // Created on first access only and handed the live dictionary.
                    _srdoMappingFinder = new MappingFinder(_dOD);
                }
                return _srdoMappingFinder;

            }
        }
    }
}
