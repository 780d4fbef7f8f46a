/*
 * Reads and edits EtherCAT startup (SDO) parameters held in a device's host parameter set. A
 * parameter counts as one only if IsStartupParameter accepts it, and the lookups, value updates
 * and renumbering all go through GetStartupParameters, which applies that filter. Adding and
 * removing wrap their changes in BeginUpdate/EndUpdate and then move a separate count parameter up
 * or down by one, reading its stored text and writing it back, rather than recounting the set.
 */
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Extensions;
using NetExtensions;
using System.Collections.Generic;
using System.Linq;
using Evsatro.WHSB;

namespace CodeBase.Utils.EtherCat
{
    public static class StartupParameterHelper
    {
        public static bool IsStartupParameter(IParameter10 parameter)
        {
            // All four checks must pass: the id lies in the half-open range from
            // ETC_SDO_START_ADDRESS up to but not including ETC_RXPDO_ENTRIES, the parameter sits
            // in the SDO section, and its type text contains the SDO struct name; a null parameter
            // gives false.
            return parameter != null &&
                parameter.Id >= (long)ETCConstants.ETC_SDO_START_ADDRESS &&
                parameter.Id < (long)ETCConstants.ETC_RXPDO_ENTRIES &&
                parameter.Section.Name == ETCConstants.ETC_PARAMETERSECTION_SDO &&
                parameter.ParamType.Contains(ETCConstants.CAN_STRUCT_SDO);
        }

        public static IEnumerable<IParameter10> GetStartupParameters(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
            {
                return Enumerable.Empty<IParameter10>();
            }

            // Only the connector picked by the device's own type is searched, so parameters on
            // other connectors are not returned.
            var parameterSet = deviceObject.Connectors.GetConnector(deviceObject.DeviceIdentification.Type).HostParameterSet;
            return GetStartupParameters(parameterSet);
        }

        public static IEnumerable<IParameter10> GetStartupParameters(IParameterSet parameterSet)
        {
            if (parameterSet == null)
            {
                yield break;
            }

            // The foreach casts each element to IParameter10, and the iterator runs lazily, so the
            // set is read again on each enumeration.
            foreach (IParameter10 parameter in parameterSet)
            {
                if (IsStartupParameter(parameter))
                {
                    yield return parameter;
                }
            }
        }

        public static int GetNumberOfParameters(IParameterSet parameterSet)
        {
            if (parameterSet == null)
            {
                return 0;
            }

            var addressElement = parameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS);

            int numberOfParameters;
            // A missing number or text that is not a whole number yields 0, so the next add writes
            // 1.
            if (int.TryParse(addressElement.Value, out numberOfParameters))
            {
                return numberOfParameters;
            }

            return 0;
        }

        public static void UpdateNumberOfStartupParameters(IParameterSet5 parameterSet, int numOfParams)
        {
            if (parameterSet == null)
            {
                return;
            }

            var numOfParamsIEC = parameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS);
            // Stored as plain decimal text, for example 3 becomes "3".
            numOfParamsIEC.Value = string.Format("{0}", numOfParams);
        }

        public static void AddStartupParameter(IParameterSet5 parameterSet, StartupParameterValues startupParameterValues)
        {
            string BoolToString(bool boolVariable)
            {
                return boolVariable == false ? "FALSE" : "TRUE";
            }

            // With no Id given, the lowest free id at or above ETC_SDO_START_ADDRESS is used.
            var newParamId = startupParameterValues.Id ?? GetFirstAvailableStartupParameterId(parameterSet);

            parameterSet.BeginUpdate();
            var nameRef = parameterSet.StringTable.CreateStringRef(string.Empty, string.Empty, startupParameterValues.Name);
            var commentRef = parameterSet.StringTable.CreateStringRef(string.Empty, string.Empty, startupParameterValues.Comment);
            var section = SectionHelper.GetOrCreateSection(parameterSet, null, ETCConstants.ETC_PARAMETERSECTION_SDO);
            // The type is written as the local namespace prefix, a colon and CAN_STRUCT_SDO, which
            // is what the Contains test in IsStartupParameter later matches.
            var newParameter = parameterSet.AddParameter(newParamId, nameRef, commentRef, AccessRight.Read, AccessRight.Read | AccessRight.Write, ChannelType.None, ParameterConstants.LocalNamespace + ":" + ETCConstants.CAN_STRUCT_SDO, section);

            // Index and sub-index are stored as hex text; both the index-based
            // UpdateStartupParameterValue and ReplaceStartupParameter find a parameter by
            // comparing this same hex text.
            newParameter.SubElements[ETCConstants.CAN_PARAMETER_SDO_INDEX].Value = startupParameterValues.Index.ConvertToHex();
            newParameter.SubElements[ETCConstants.CAN_PARAMETER_SDO_SUBINDEX].Value = ((long)startupParameterValues.SubIndex).ConvertToHex();
            newParameter.SubElements[ETCConstants.CAN_PARAMETER_SDO_SIZE].Value = string.Format("{0}", startupParameterValues.BitSize);
            newParameter.SubElements[ETCConstants.CAN_PARAMETER_SDO_VALUE].Value = startupParameterValues.Value;
            newParameter.SubElements[ETCConstants.CAN_PARAMETER_SDO_LINE].Value = string.Format("{0}", startupParameterValues.Line);
            newParameter.SubElements[ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE].Value = BoolToString(startupParameterValues.JumpToLine);
            newParameter.SubElements[ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR].Value = BoolToString(startupParameterValues.AbortIfError);
            newParameter.SubElements[ETCConstants.CAN_PARAMETER_SDO_TRANSITION].Value = string.Format("{0}", startupParameterValues.Transition);
            newParameter.SubElements[ETCConstants.CAN_PARAMETER_SDO_COMPLETE].Value = BoolToString(startupParameterValues.Complete);

            // The count is read from its stored text and raised by one inside the same update
            // bracket.
            UpdateNumberOfStartupParameters(parameterSet, GetNumberOfParameters(parameterSet) + 1);
            parameterSet.EndUpdate();
        }

        public static void RemoveStartupParameter(IParameterSet5 parameterSet, long startupParameterId)
        {
            // An id that is not present changes nothing, so the count is not lowered.
            if (!parameterSet.Contains(startupParameterId))
            {
                return;
            }

            parameterSet.BeginUpdate();
            parameterSet.RemoveParameter(startupParameterId);
            UpdateNumberOfStartupParameters(parameterSet, GetNumberOfParameters(parameterSet) - 1);
            parameterSet.EndUpdate();
        }

        public static void UpdateStartupParameterValue(IParameterSet5 parameterSet, StartupParameterValues startupParameterValues, bool addIfNotExist = false)
        {
            var deviceStartupParameters = StartupParameterHelper.GetStartupParameters(parameterSet);
            var indexString = startupParameterValues.Index.ConvertToHex();
            // SingleOrDefault throws if more than one startup parameter has the same index; when
            // none matches it gives null.
            var parameter = deviceStartupParameters.Where(param => param.SubElements[ETCConstants.CAN_PARAMETER_SDO_INDEX].Value == indexString).SingleOrDefault();
            if (parameter == null)
            {
                if (addIfNotExist)
                {
                    AddStartupParameter(parameterSet, startupParameterValues);
                }

                return;
            }

            // Only the value sub-element is overwritten; name, sub-index, size and the other
            // fields keep their stored text.
            parameter.SubElements[ETCConstants.CAN_PARAMETER_SDO_VALUE].Value = startupParameterValues.Value;
        }

        public static void UpdateStartupParameterValue(IParameterSet5 parameterSet, long id, StartupParameterValues startupParameterValues, bool addIfNotExist = false)
        {
            var parameter = parameterSet.GetParameter(id);
            if (parameter == null)
            {
                if (addIfNotExist)
                {
                    // The caller's values object is changed here so that AddStartupParameter uses
                    // this id instead of picking a free one.
                    startupParameterValues.Id = id;
                    AddStartupParameter(parameterSet, startupParameterValues);
                }

                return;
            }

            parameter.SubElements[ETCConstants.CAN_PARAMETER_SDO_VALUE].Value = startupParameterValues.Value;
        }

        public static void ReplaceStartupParameter(IParameterSet5 parameterSet, long id, StartupParameterValues startupParameterValues)
        {
            var deviceStartupParameters = GetStartupParameters(parameterSet);
            var indexString = startupParameterValues.Index.ConvertToHex();
            // Nothing happens unless some startup parameter already has the new values' index; the
            // removal below then goes by id, not by that index.
            var parameter = deviceStartupParameters.Where(param => param.SubElements[ETCConstants.CAN_PARAMETER_SDO_INDEX].Value == indexString).SingleOrDefault();
            if (parameter == null)
            {
                return;
            }

            // The removal lowers the count and the add raises it, so the count ends where it
            // started when the id was present.
            RemoveStartupParameter(parameterSet, id);

            startupParameterValues.Id = id;
            AddStartupParameter(parameterSet, startupParameterValues);
        }

        public static long GetFirstAvailableStartupParameterId(IParameterSet parameterSet)
        {
            // Linear scan: if ETC_SDO_START_ADDRESS and the id after it are both taken, the result
            // is two above the start.
            long id = ETCConstants.ETC_SDO_START_ADDRESS;
            while (parameterSet.Contains(id))
            {
                id++;
            }

            return id;
        }

        public static void AdjustParameterIds(IParameterSet6 parameterSet)
        {
            // Materialized before any id changes, so renumbering does not alter the sequence being
            // walked.
            var deviceStartupParameters = GetStartupParameters(parameterSet).ToArray();
            // Ids are packed in enumeration order: startup parameters at S, S+3 and S+7 (S being
            // ETC_SDO_START_ADDRESS) become S, S+1 and S+2, and ones already in place are left
            // alone.
            long nextId = ETCConstants.ETC_SDO_START_ADDRESS;

            parameterSet.BeginUpdate();

            for (int index = 0; index < deviceStartupParameters.Length; index++)
            {
                var param = deviceStartupParameters[index];
                if (param.Id != nextId)
                {
                    param.SetParameterId(nextId);
                }

                nextId++;
            }

            parameterSet.EndUpdate();
        }
    }
}
