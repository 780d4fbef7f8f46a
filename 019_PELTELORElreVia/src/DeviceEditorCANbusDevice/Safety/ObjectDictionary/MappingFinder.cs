/*
 * Indexes every simple object and sub-object of an object dictionary by a normalized parameter
 * name, so that the plain and inverted copies of a safety value land under the same key. The
 * constructor builds the index once. GetMatchingSRDOMappingObject then looks up an object's
 * normalized name and returns another entry under that key with the same data type. Objects added
 * to the dictionary later are not seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary
{
    /// <summary>
    /// Provides methods for matching objects based on their parameter names to support mapping functionality.
    /// </summary>
    public class MappingFinder
    {
        /// <summary>
        /// Normalized parameter name to every object carrying it, in the dictionary's enumeration
        /// order; one key usually holds a plain object and its inverted counterpart.
        /// </summary>
        private readonly Dictionary<string, List<ISimpleObject>> _dObjectsByName 
            = new Dictionary<string, List<ISimpleObject>>();


        /// <summary>
        /// Populates the list of objects by name from the parameter.
        /// </summary>
        /// <param name="OD">The OD.</param>
        public MappingFinder(CANObjectDictionary OD)
        {
            // Structured objects contribute only their sub-objects, not themselves; simple objects
            // contribute themselves; any other object kind is skipped.
            foreach (IODObject o in OD)
            {
                if (o is IStructuredObject)
                {
                    foreach (ISimpleObject simpleObj in (o as IStructuredObject).SubObjectList)
                    {
                        string strParamName = NormalizeName(simpleObj.ParameterName);
                        if (!_dObjectsByName.ContainsKey(strParamName))
                        {
                            _dObjectsByName[strParamName] = new List<ISimpleObject>() { simpleObj };
                        }
                        else
                            _dObjectsByName[strParamName].Add(simpleObj);
                    }
                }
                else if (o is ISimpleObject)
                {
                    string strParamName = NormalizeName(o.ParameterName);
                    if (!_dObjectsByName.ContainsKey(strParamName))
                    {
                        _dObjectsByName[strParamName] = new List<ISimpleObject>() { o as ISimpleObject };
                    }
                    else
                        _dObjectsByName[strParamName].Add(o as ISimpleObject);
                }
            }
        }
        /// <summary>
        /// Lower-cases the name, then drops every character except digits, letters a to z, '/' and
        /// 's', then deletes the plain/inverse markers. Example: "Speed_Inverted" becomes
        /// "speedinverted", then "speed", the same key as "Speed Plain". The longer markers are
        /// removed before "invers" so that no leftover letters remain.
        /// </summary>
        private static string NormalizeName(string strName)
        {
            string strPrefilter = Regex.Replace(strName.ToLowerInvariant(), "[^0-9a-z/s]", String.Empty, RegexOptions.CultureInvariant);
            return strPrefilter.Replace("plain", String.Empty).Replace("inverted", String.Empty).Replace("inversed", String.Empty)
                .Replace("inverse", String.Empty).Replace("invers", String.Empty);
        }

        /// <summary>
        /// Returns the first indexed object that has the same normalized name and data type but a
        /// different index or sub-index. For RX it must also be writeable. Returns null when Object
        /// is null or its name is unknown. First() throws InvalidOperationException when the name
        /// exists but no entry passes the filter.
        /// </summary>
        public ISimpleObject GetMatchingSRDOMappingObject(ISimpleObject Object, InformationDirection Direction)
        {
            ISimpleObject matchingObject = null;
            if (Object != null)
            {
                List<ISimpleObject> listObjects;
                string strParamName = NormalizeName(Object.ParameterName);
                if (_dObjectsByName.TryGetValue(strParamName, out listObjects))
                {
                    var firstitem =
                        from item in listObjects
                        where (item.Index != Object.Index ||
                              item.SubIndex != Object.SubIndex) &&
                              item.DataType == Object.DataType &&
                              (
                                    (Direction == InformationDirection.RX && item.AccessType.IsWriteable()) ||
                                    (Direction == InformationDirection.TX)
                               )
                        select item;
                    matchingObject = firstitem.First();
                }
            }
            return matchingObject;
        }
    }
}
