/*
 * Reads integer and boolean values from data elements by converting their IEC text with the
 * language model's converter. Any failure, including text that is not a number or a value that
 * does not fit in a uint, returns 0 or false instead of throwing.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Extensions
{
    public static class IDataElementExtension
    {
        /// <summary>
        /// Reads the element's default value rather than its current one. For example, "16#10"
        /// would give 16 if the converter accepts that literal, while a negative value gives 0.
        /// </summary>
        public static uint ReadDefaultUIntValue(this IDataElement dataElement)
        {
            uint uiValue = 0;
            try
            {
                object oValue;
                TypeClass type;
                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(dataElement.DefaultValue, out oValue, out type);
                uiValue = System.Convert.ToUInt32(oValue);
            }
            catch
            {

            }
            return uiValue;
        }


        /// <summary>
        /// Same conversion as ReadDefaultUIntValue, but applied to the element's current Value.
        /// </summary>
        public static uint ReadUIntValue(this IDataElement dataElement)
        {
            uint uiValue = 0;
            try
            {
                object oValue;
                TypeClass type;
                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(dataElement.Value, out oValue, out type);
                uiValue = System.Convert.ToUInt32(oValue);
            }
            catch
            {

            }
            return uiValue;
        }

        /// <summary>
        /// Returns false both for a false value and for text that cannot be converted.
        /// </summary>
        public static bool ReadBoolValue(this IDataElement dataElement)
        {
            bool bValue = false;
            try
            {
                bValue = APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetBoolean(dataElement.Value);
            }
            catch
            {

            }
            return bValue;
        }
    }
}
