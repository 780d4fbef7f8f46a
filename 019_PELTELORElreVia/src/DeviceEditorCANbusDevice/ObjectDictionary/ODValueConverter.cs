using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary {
    /// <summary>
    /// converts some ObjectDictionary specific values.
    /// </summary>
    public static class ODValueConverter {
        /// <summary>
        /// The converter is fetched once, when the class is first used.
        /// </summary>
        private static readonly IConverterFromIEC conv = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC();

        public static uint GetUIntValue(ISimpleObject obj, uint uiDefaultValue, out bool bIsFormula) {
            // The uiDefaultValue passed in is overwritten by the out argument and never used as a
            // fallback.
            bIsFormula = COBIDFormulaParser.NeedsCalculation(obj.DefaultValue, out _);
            COBIDFormulaParser.CalculateCOBID(0, obj.DefaultValue, out uiDefaultValue);
            return uiDefaultValue;
        }

        public static uint GetUIntValue(ISimpleObject obj, uint uiDefaultValue) => GetUIntValue(obj, uiDefaultValue, out var _);

        /// <summary>
        /// Converts an Object.DefaultValue to an int.
        /// </summary>
        /// <param name="obj">The object"s value to convert.</param>
        /// <param name="iDefaultValue">the default value if the obj.DefaultValue can"t be converted.</param>
        /// <returns>The converted object.DefaultValue into an int.</returns>
        public static int GetIntValue(ISimpleObject obj, int iDefaultValue) {
            try {
                // The hex prefix is changed to IEC form first, for example "0x10" becomes "16#10",
                // which should give 16.
                string defaultValue = obj.DefaultValue.ToLowerInvariant().Replace("0x", "16#");
                conv.GetInteger(defaultValue, out object longValue, out _);
                return Convert.ToInt32(longValue);
            }
            catch {
                return iDefaultValue;
            }
        }
    }
}
