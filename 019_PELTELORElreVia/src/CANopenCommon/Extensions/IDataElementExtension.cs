using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.CANopenCommon.Extensions
{
    public static class IDataElementExtension
    {
        /// <summary>
        /// Determines whether this instance is writable.
        /// </summary>
        /// <param name="dataElement">The data element.</param>
        public static bool IsWritable(this IDataElement dataElement)
        {
            // Only IDataElement6 carries access rights; every other element is treated as
            // writable.
            if (dataElement is IDataElement6)
                return (dataElement as IDataElement6).GetAccessRight(false).IsWritable();

            return true;
        }

        /// <summary>
        /// Connects a control directly to the information of an IDataElement. This Data element is being updated by the Control.Tag.
        /// </summary>
        /// <param name="dataElement">The data element.</param>
        /// <param name="ctrl">The Control that has to be linked w/ the data element.</param>
        public static void ConnectToControl(this IDataElement dataElement, System.Windows.Forms.Control ctrl)
        {          
            // write the dataElement in the tag if the View is loaded - this is used later to update the ctrl when the object state changes
            ctrl.Tag = dataElement;

            // write the enabled flag in the control to reflect the state of the data element
            ctrl.UpdateEnableFlag();
        }

        public static void ConnectToControl(this List<IDataElement> dataElementList, System.Windows.Forms.Control ctrl)
        {
            // The list itself is stored as the tag, so UpdateEnableFlag enables the control only
            // if every element is writable.
            ctrl.Tag = dataElementList;

            // write the enabled flag in the control to reflect the state of the data element
            ctrl.UpdateEnableFlag();
        }


        /// <summary>
        /// Reads the default UInt value.
        /// </summary>
        /// <param name="dataElement">The data element.</param>
        public static uint ReadDefaultUIntValue(this IDataElement dataElement)
        {
            // Stays 0 when the conversion fails or the value does not fit in a uint, for example a
            // negative default.
            uint value = 0;

            try
            {
                object objValue;
                PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeIncValue;

                ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC().GetInteger(
                        dataElement.DefaultValue,
                        out objValue,
                        out typeIncValue);

                // convert value into UInt32
                value = Convert.ToUInt32(objValue);
            }
            catch
            {
                // do nothing in case there is no default value - use 0 by default
            }

            return value;
        }

        /// <summary>
        /// Reads the UInt value.
        /// </summary>
        /// <param name="dataElement">The data element.</param>
        public static uint ReadUIntValue(this IDataElement dataElement)
        {
            // Stays 0 when the conversion fails or the value does not fit in a uint; callers
            // cannot tell this apart from a real 0.
            uint value = 0;

            try
            {
                object objValue;
                PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeIncValue;

                ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC().GetInteger(
                        dataElement.Value,
                        out objValue,
                        out typeIncValue);

                // convert value into UInt32
                value = Convert.ToUInt32(objValue);
            }
            catch
            {
                // do nothing in case there is no valid value - use 0 by default
            }

            return value;
        }

        /// <summary>
        /// Reads the boolean value.
        /// </summary>
        /// <param name="dataElement">The data element.</param>
        public static bool ReadBoolValue(this IDataElement dataElement)
        {
            // Stays false when the text cannot be converted to a boolean.
            bool value = false;
            try
            {
                value = ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC().GetBoolean(dataElement.Value);
            }
            catch
            { }

            return value;
        }
    }
}
