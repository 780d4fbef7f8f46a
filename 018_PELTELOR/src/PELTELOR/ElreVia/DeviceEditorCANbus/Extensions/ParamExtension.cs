using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using System.ComponentModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Extensions
{
    public static class ParamExtension
    {
        /// <summary>
        /// Reads an array-parameter and converts its contents into a list of the desired target-type
        /// </summary>
        /// <typeparam name="T">The target type, the array-items should be converted into</typeparam>
        /// <param name="con">The connector which holds the parameter</param>
        /// <param name="lParamID">The ID of the parameter which should be read</param>
        /// <returns>Either the list of read values or null if the parameter was not found</returns>
        public static List<T> ReadArrayParam<T>(this PELTELOR.ElreVia.DeviceObject.IConnector con, long lParamID)
        {
            List<T> lstRetVal = null;
            IParameter paraPara = con.HostParameterSet.GetParameter(lParamID);
            if (paraPara != null)
            {
                lstRetVal = new List<T>();
                // Brackets are stripped and items split on commas only, so the spaces after commas
                // remain in each item.
                string[] data = paraPara.Value.Replace("[","").Replace("]","").Split(new char[]{','});
                TypeConverter tc = TypeDescriptor.GetConverter(typeof(T));
                foreach (string stHex in data)
                {
                    string stTarget = stHex.Replace("16#", "0x");
                    if (tc != null)
                        lstRetVal.Add((T)tc.ConvertFromString(stTarget));
                    else
                        lstRetVal.Add(default(T));
                }
            }
            // Null means the parameter was not found; an existing parameter always gives a list.
            return lstRetVal;
        }
    }
}
