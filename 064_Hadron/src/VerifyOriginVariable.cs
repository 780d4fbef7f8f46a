/*
 * Yields origin-variable records for the CPU event bindings of the primary project, for the base
 * verifier to check. GetOriginVariables is an iterator, so no devices are loaded until a caller
 * enumerates it. When that happens, the project's devices are loaded once and tested against three
 * binding types. Each matching binding gives at most one record, and only when its relevant access
 * name is non-empty.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using DeviceBinding;
using Hadron.Bindings;
using Protocols.Verifiers;
using System;
using System.Collections.Generic;

namespace Hadron
{
    [TypeGuid("{F569622E-C082-4340-9384-0E26947E2424}")]
    [SystemInterface("Hadron.VerifyOriginVariable")]
    public class VerifyOriginVariable : BaseVerifyOriginVariable
    {
        [Obsolete("MULTI-TARGET.")]
        public override IEnumerable<OriginVariable> GetOriginVariables()
        {
            var project = AP.PrimaryProject;
            // With no active application (an empty Guid), the sequence is empty and no devices are
            // loaded.
            if (project.ActiveApplication != Guid.Empty)
            {
                // The adapter is limited to the three binding types, and the type tests in the
                // loop match exactly these.
                var loader = AP.Deps.DeviceAdapterFactory.Create(typeof(CpuEventsGroupingBinding), typeof(CpuEventsGroupingAlarmBinding), typeof(CpuEventsRoutingBinding));
                var allDevices = loader.LoadDevices(project.Handle, false, true);
                foreach (IDeviceBinding device in allDevices)
                {
                    if (device is CpuEventsGroupingBinding cpuEventsGroupingBinding)
                    {
                        if (!string.IsNullOrEmpty(cpuEventsGroupingBinding.AccessName))
                        {
                            yield return CreateOriginVariable(cpuEventsGroupingBinding, cpuEventsGroupingBinding.AccessName, 2147575042L, 1);
                        }
                    }
                    else if (device is CpuEventsGroupingAlarmBinding cpuEventsGroupingAlarmBinding)
                    {
                        if (!string.IsNullOrEmpty(cpuEventsGroupingAlarmBinding.AlarmExcessiveDelayAccessName))
                        {
                            // The alarm case passes no final integer argument, so it relies on a
                            // default value or an overload of CreateOriginVariable in the base
                            // class.
                            yield return CreateOriginVariable(cpuEventsGroupingAlarmBinding, cpuEventsGroupingAlarmBinding.AlarmExcessiveDelayAccessName, 2147605040L);
                        }
                    }
                    else
                    {
                        // The type test and the name check are combined, so a routing binding with
                        // an empty OutputAccessName gives nothing, and neither does any other
                        // device type.
                        if (device is CpuEventsRoutingBinding cpuOutputEventsRoutingBinding && !string.IsNullOrEmpty(cpuOutputEventsRoutingBinding.OutputAccessName))
                        {
                            yield return CreateOriginVariable(cpuOutputEventsRoutingBinding, cpuOutputEventsRoutingBinding.OutputAccessName, 2147585044L, 2);
                        }
                    }
                }
            }
        }
    }
}
