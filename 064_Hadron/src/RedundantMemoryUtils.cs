#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.TaskConfig;
using CodeBase.Messages;
using CodeBase.Helper;
using CodeBase.Extensions;
using Evsatro.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using ParameterHelper = Evsatro.Devices.Configurations.Helpers.ParameterHelper;

namespace Hadron
{
    public static partial class RedundantMemoryUtils
    {
        private const string IecAdressInputRegex = "^%IB[0-9]+$";
        private const string IecAdressOutputRegex = "^%QB[0-9]+$";
        private const string RangeInputFormat = "%I: %IB{0}..%IB{1} - {2}";
        private const string RangeInputZeroFormat = "%I: {0}";
        private const string RangeOutputFormat = "%Q: %QB{0}..%QB{1} - {2}";
        private const string RangeOutputZeroFormat = "%Q: {0}";

        /// <summary>
        /// Formulas from Redundant Memory Overhead and Redundancy Variable Memory Known Values:
        /// SS: SymbolicVariables;
        /// IA: Input Area;
        /// OA: Output Area;
        /// EQ: EventsQueue;
        /// A: Active Application;
        /// S: Stanby Application;
        /// C: ElreVia;
        /// S: Size;
        /// O: Overhead;
        /// WD: Watchdog;
        /// Timer per byte of symbolic variables = 6.327 * 10^-7;
        /// Timeout offset = 14us.
        /// Redundancy (IN [bytes]) = 14ms + (6.327 * 10^-7) * IN[bytes] * USEABLE;
        /// Redundancy (IN [bytes]) = 14ms + (6.327 * 10^-7) * IN[bytes] * (WatchDog [ms] - 0.3 [ms] - 0.1 [ms]);
        /// Symbolic Variables + Input Area + Output Area + Events Queue (SS + IA + OA + EQ) IN [bytes] must be lower than redundant memory registered in Redundancy Object (Sz);
        /// (SS + IA + OA + EQ) [bytes] &lt; [Registro No_Objeto_Redundanci(VArComRedundanci)][1];
        /// WatchDog (WD) [ms] of MainTask (A) must be greater than the time used to stabilize the redundant variables (WD &gt; O).
        /// </summary>
        [Obsolete("MULTI-TARGET.")]
        public static void VerifyRedundantMemory(IProject project)
        {
            // Returns without any build message when the project has no redundancy object or no
            // secondary CPU, so a non-redundant project reports nothing.
            int projectHandle = project.Handle;
            var redundancyObject = ObjectMgrHelper.FindObject<IRedundancyObject>(projectHandle, red => red is not null);

            var secondaryCpuDeviceObject = RedundancyHelper.GetSecondaryCpuDeviceObject(projectHandle);

            if (redundancyObject is null || secondaryCpuDeviceObject is null)
                return;

            // The symbolic variable total is counted once and then added to the I/O and events
            // queue areas below, so it must not also include those areas.
            var totalRedundantMemorySymbolVarsBytes = GetRedundantMemorySymbolVarsSize(project, redundancyObject);

            var startAdressInputBytes = 0L;
            var sizeInputBytes = 0L;

            var startAdressOutputBytes = 0L;
            var sizeOutputBytes = 0L;

            var regexInputAddress = new Regex(IecAdressInputRegex, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            var regexOutputAddress = new Regex(IecAdressOutputRegex, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            var regexAddress = new Regex(@"[0-9]+", RegexOptions.Compiled);

            // Only areas whose start is a plain byte address such as "%IB10" or "%QB0" are
            // counted. If several input or output areas match, the last one overwrites the earlier
            // ones instead of being summed.
            foreach (var redundantArea in redundancyObject.RedundantAreas)
            {
                if (regexInputAddress.IsMatch(redundantArea.Start))
                {
                    sizeInputBytes = redundantArea.Size;
                    // The digits after %IB or %QB give the start byte. For example "%IB10" yields
                    // 10.
                    startAdressInputBytes = long.Parse(regexAddress.Match(redundantArea.Start).Value, CultureInfo.InvariantCulture);
                }

                if (regexOutputAddress.IsMatch(redundantArea.Start))
                {
                    sizeOutputBytes = redundantArea.Size;
                    startAdressOutputBytes = long.Parse(regexAddress.Match(redundantArea.Start).Value, CultureInfo.InvariantCulture);
                }
            }

            var redundantMemoryEventsQueueAreaSize = GetRedundantMemoryEventsQueueAreaSize(projectHandle);

            // Everything compared against the controller limit and fed into the overhead formula
            // is in bytes: symbolic variables plus input area plus output area plus events queue.
            var totalRedundantMemoryAreaBytes = totalRedundantMemorySymbolVarsBytes + sizeInputBytes + sizeOutputBytes + redundantMemoryEventsQueueAreaSize;

            var redundancyOverheadTimeMicroseconds = GetRedundancyOverheadTime(secondaryCpuDeviceObject, totalRedundantMemoryAreaBytes);

            var infoMessages = new List<string>();
            var errorMessages = new List<string>();

            // GetWatchDog returns microseconds, or -1 when the watchdog cannot be read. Dividing
            // by 1000 gives milliseconds, and the integer division drops any remainder, so 2500 µs
            // becomes 2. A watchdog of -1 or 0 always takes the error branch.
            if (GetWatchDog(projectHandle) / 1000 > redundancyOverheadTimeMicroseconds)
            {
                infoMessages.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_MaximumOverhead, redundancyOverheadTimeMicroseconds.ToString(CultureInfo.InvariantCulture)));
            }
            else
            {
                errorMessages.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_MaximumOverheadError, "MainTask"));
            }

            // The limit is strict, so a total equal to the maximum size is reported as exceeded.
            // The per-area breakdown is reported only when the total fits.
            if (totalRedundantMemoryAreaBytes < GetRedundancyVariableMaximumSize(secondaryCpuDeviceObject))
            {
                infoMessages.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_TotalUsed, totalRedundantMemoryAreaBytes));
                infoMessages.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_SymbolicVariables, totalRedundantMemorySymbolVarsBytes));

                // Shows an inclusive byte range. A start of 0 and a size of 16 print as
                // %IB0..%IB15 - 16. A zero size prints only the size, because an empty range has
                // no last byte.
                var redundantMemoryInputVariables = sizeInputBytes > 0 ? string.Format(CultureInfo.InvariantCulture, RangeInputFormat, startAdressInputBytes, startAdressInputBytes + sizeInputBytes - 1, sizeInputBytes) : string.Format(CultureInfo.InvariantCulture, RangeInputZeroFormat, sizeInputBytes);
                infoMessages.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_InputOutputVariables, redundantMemoryInputVariables));

                var redundantMemoryOutputVariables = sizeOutputBytes > 0 ? string.Format(CultureInfo.InvariantCulture, RangeOutputFormat, startAdressOutputBytes, startAdressOutputBytes + sizeOutputBytes - 1, sizeOutputBytes) : string.Format(CultureInfo.InvariantCulture, RangeOutputZeroFormat, sizeOutputBytes);
                infoMessages.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_InputOutputVariables, redundantMemoryOutputVariables));

                infoMessages.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_EventsQueue, redundantMemoryEventsQueueAreaSize));
            }
            else
            {
                errorMessages.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_ExceededError, GetRedundancyVariableMaximumSize(secondaryCpuDeviceObject)));
            }

            // All information messages are added before all error messages, whatever order the
            // checks ran in.
            foreach (var message in infoMessages)
            {
                CompilationMessageStore.AddMessage(new Message(projectHandle, Guid.Empty, message, PELTELOR.ElreVia.Core.Messages.Severity.Information));
            }

            foreach (var message in errorMessages)
            {
                CompilationMessageStore.AddMessage(new Message(projectHandle, Guid.Empty, message, PELTELOR.ElreVia.Core.Messages.Severity.Error));
            }
        }

        /// <summary>
        /// Formula from Redundancy Variable Memory Known Values:
        /// EQS: Events Queue Area Size;
        /// N: Number of EventsQueue;
        /// S: Size of each EventsQueue.
        /// EQS = N * S.
        /// </summary>
        [Obsolete("MULTI-TARGET.")]
        private static long GetRedundantMemoryEventsQueueAreaSize(int projectHandle)
        {
            var deviceObject = RedundancyHelper.GetPrimaryCpuDeviceObject(projectHandle);

            if (deviceObject is not null)
            {
                // Reads the events queue settings from the primary CPU. The result is 0 when the
                // connector, the parameter or either sub-element is missing, or when either value
                // is not an integer.
                var connector = deviceObject.Connectors.GetConnector("Nexto.HX3040");
                var eventsQueueParameter = ParameterHelper.GetConnectorParameter(2147483675L, connector);

                if (eventsQueueParameter is not null && eventsQueueParameter.HasSubElements)
                {
                    IDataElement eventsQueueDataElement = eventsQueueParameter;

                    if (eventsQueueDataElement.SubElements.Contains("EventsQueueCount") && eventsQueueDataElement.SubElements.Contains("EventsQueueSize"))
                    {
                        var size = 0;
                        var count = 0;

                        if (int.TryParse(eventsQueueDataElement.SubElements["EventsQueueSize"].Value, out size)
                            && int.TryParse(eventsQueueDataElement.SubElements["EventsQueueCount"].Value, out count))
                        {
                            // The multiplication is in int and the result is widened only on
                            // return. For example, 4 queues of 256 bytes give 1024 bytes.
                            return size * count;
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Formula from Redundancy Variable Memory Known Values:
        /// Overhead: Overhead of variables stability time;
        /// SS: Symbolic Variables Size;
        /// IA: Input Area;
        /// OA: Output Area,
        /// EQ: Event Queue Area, if used;
        /// O: Offset = 14µs;
        /// T: Time per byte of Symbolic Variables = 6.327 * 10^-5.
        /// Overhead = O + T * (SS + IA + OA + EQ).
        /// </summary>
        private static decimal GetRedundancyOverheadTime(IDeviceObject secondaryCpuDeviceObject, long totalRedundantMemoryAreaBytes)
        {
            var offset = GetOffsetMaximumRedundancyOverhead(secondaryCpuDeviceObject);
            var timePerByte = GetTimePerByteMaximumRedundancyOverhead(secondaryCpuDeviceObject);

            // Rounds to a whole unit with banker's rounding. For example, offset 14 plus 100000
            // bytes × 0.00006327 gives 20.327, which rounds to 20.
            return decimal.Round(offset + totalRedundantMemoryAreaBytes * timePerByte);
        }

        /// <summary>
        /// Offset of the maximum redundancy overhead, taken from the device default value or 14 when not configured.
        /// </summary>
        private static int GetOffsetMaximumRedundancyOverhead(IDeviceObject deviceObject)
        {
            var parameter = ParameterHelper.GetParameter(14L, deviceObject, 49168);

            if (parameter is not null)
            {
                // Uses the parameter's DefaultValue rather than its Value, so a value edited on
                // the device does not change this offset.
                return Convert.ToInt32(parameter.DefaultValue, CultureInfo.InvariantCulture);
            }

            return 14;
        }

        /// <summary>
        /// Time per byte of the maximum redundancy overhead, taken from the device default value or 6.327 * 10^-5 when not configured.
        /// </summary>
        private static decimal GetTimePerByteMaximumRedundancyOverhead(IDeviceObject deviceObject)
        {
            var parameter = ParameterHelper.GetParameter(15L, deviceObject, 49168);

            if (parameter is not null)
            {
                // Also reads DefaultValue, so the per-byte time is fixed by the device
                // description.
                return Convert.ToDecimal(parameter.DefaultValue, CultureInfo.InvariantCulture);
            }

            return 0.00006327m;
        }

        /// <summary>
        /// Formula from Redundancy Variable Memory Known Values:
        /// RVMLKV: Redundancy Variable Maximum Size;
        /// N: Registro No_Objeto_Redundanci (Sz).
        /// RVMLKV = N[bytes].
        /// </summary>
        private static int GetRedundancyVariableMaximumSize(IDeviceObject deviceObject)
        {
            var parameter = ParameterHelper.GetParameter(16L, deviceObject, 49168);

            if (parameter is not null)
            {
                // Unlike the two overhead constants, this reads the parameter's current Value.
                // 786432 bytes (768 KiB) is used only when the parameter is absent.
                return Convert.ToInt32(parameter.Value, CultureInfo.InvariantCulture);
            }

            return 786432;
        }

        /// <summary>
        /// Formula from Redundant Memory Verification Known Values:
        /// WD: WatchDog;
        /// T: Time;
        /// Diffc: Difference;
        /// L: Minimum used of WatchDog Area Size.
        /// Diffc = WD[ms] - T - L > RM
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        [Obsolete("MULTI-TARGET.")]
        private static long GetWatchDog(int projectHandle)
        {
            var objects = AP.Deps.ObjectMgr.GetAllObjects(projectHandle);
            var watchDog = 0L;

            foreach (var objectGuid in objects)
            {
                var meta = AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);

                // Task names are matched with a case-sensitive ordinal comparison. If several
                // tasks are named "MainTask", the last one enumerated wins. The result is 0 when
                // none exists.
                if (meta.Object is ITaskObject4 task && task.Name.Equals("MainTask"))
                {
                    watchDog = GetWatchDog(task);
                }
            }

            return watchDog;
        }

        /// <summary>
        /// Formula from Redundant Memory Verification Known Values:
        /// WD: WatchDog;
        /// T: Time;
        /// Diffc: Difference;
        /// L: Minimum used of WatchDog Area Size;
        /// PRC: Precompile Context;
        /// LMS : Language Model Service;
        /// EI: Expresssion Info;
        /// TN: Task Name;
        /// Diffc = WD[ms] - T - L > RM.
        /// </summary>
        private static long GetWatchDog(ITaskObject4 task)
        {
            var activeApplication = AP.Deps.Engine
                .Projects.GetProjectByHandle(task.MetaObject.ProjectHandle).ActiveApplication;

            var expressionInfo = AP.Deps.LanguageModelMgr.GetPrecompileContext(activeApplication).GetExpressionInfo(activeApplication, task.Watchdog.Time);

            // Only a literal watchdog value can be evaluated. A constant or variable name gives
            // -1.
            if (expressionInfo is null || expressionInfo.Expression is not ILiteralExpression)
                return -1;

            var typeClass = expressionInfo.Type.Class;

            var isSignedInteger = false;
            var isUnsignedInteger = false;

            switch (typeClass)
            {
                case TypeClass.LInt:
                case TypeClass.DInt:
                case TypeClass.Int:
                case TypeClass.SInt:
                    isSignedInteger = true;
                    break;
                case TypeClass.ULInt:
                case TypeClass.UDInt:
                case TypeClass.UInt:
                case TypeClass.USInt:
                    isUnsignedInteger = true;
                    break;
                default:
                    break;
            }

            var isValidtypeClass = isSignedInteger || isUnsignedInteger;

            var isTimeType = typeClass == TypeClass.LTime || typeClass == TypeClass.Time;

            // Integer literals and TIME or LTIME literals are accepted. Any other type gives -1.
            if (expressionInfo.Expression is not ILiteralExpression || !(isValidtypeClass || isTimeType))
            {
                return -1;
            }

            long value = (expressionInfo.Expression as ILiteralExpression).LongValue;

            // TIME literals and watchdogs in ms are scaled to µs. Any other unit is taken to be µs
            // already. For example, 5 ms becomes 5000.
            if (isTimeType || task.Watchdog.TimeUnit == "ms")
            {
                value *= 1000;
            }

            return value;
        }
    }
}
