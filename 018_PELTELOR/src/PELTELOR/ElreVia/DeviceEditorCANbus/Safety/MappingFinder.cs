/*
 * Groups object dictionary entries from index 0x2000 upward by a normalized name, so that the
 * plain and the inverted variant of a safety value share one key, and then finds the counterpart
 * of a given object. The constructor builds the name index once. GetMatchingSRDOMappingObject only
 * reads that index and applies the same NormalizeName, so stored keys and lookup keys agree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    public class MappingFinder
    {
        /// <summary>
        /// Maps a normalized name to the ODObject entries that carry it, in the order the
        /// constructor met them; the lookup returns the first suitable entry, so this order decides
        /// ties.
        /// </summary>
        private readonly Dictionary<string, ArrayList> _dObjectsByName = new Dictionary<string, ArrayList>();

        public MappingFinder(Dictionary<int, ArrayList> lOD)
        {
            foreach (ArrayList alObjects in lOD.Values)
            {
                foreach (ODObject obj in alObjects)
                {
                    // only objects from index 0x2000 upwards are taken into account
                    if (obj.uiIndex < 0x2000)
                    {
                        // This leaves only the inner loop: the rest of the current list is skipped
                        // at its first object below 0x2000, while the remaining lists are still
                        // scanned.
                        break;
                    }

                    string strIndex = NormalizeName(obj.sName);

                    if (!_dObjectsByName.ContainsKey(strIndex))
                    {
                        _dObjectsByName.Add(strIndex, new ArrayList());
                    }
                    _dObjectsByName[strIndex].Add(obj);
                }
            }
        }
        
        private string NormalizeName(string strName)
        {
            // Lowercases the name, drops every character other than lowercase letters, digits and
            // '/', then removes the plain and inverse markers. For example "Speed_Plain" and
            // "Speed Inverted" both become "speed". "inverted", "inversed" and "inverse" are
            // removed before "invers", so no "ted", "sed" or "e" is left behind.
            return Regex.Replace(strName.ToLowerInvariant(), @"[^0-9a-z/s]", string.Empty, RegexOptions.CultureInvariant).Replace("plain", string.Empty).Replace("inverted", string.Empty).Replace("inversed", string.Empty).Replace("inverse", string.Empty).Replace("invers", string.Empty);
        }

        public ODObject GetMatchingSRDOMappingObject(ODObject Object)
        {
            ODObject matchingObject = null;

            if (Object != null)
            {
                //search master's objects to find matching name
                string Name = NormalizeName(Object.sName);
                if (_dObjectsByName.TryGetValue(Name, out ArrayList alMatchingObjects))
                {
                    foreach (ODObject matchingObj in alMatchingObjects)
                    {
                        //note: we do not compare object types here!
                        if ((matchingObj.uiIndex != Object.uiIndex || matchingObj.usSubIndex != Object.usSubIndex) && Object.eDataType == matchingObj.eDataType)
                        {
                            matchingObject = matchingObj;
                            break;
                        }
                    }
                }
            }
            // Null when the argument is null, when no entry shares the normalized name, or when no
            // entry passes the test.
            return matchingObject;
        }
    }
}
