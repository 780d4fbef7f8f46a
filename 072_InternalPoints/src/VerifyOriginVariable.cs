/*
 * Lists the origin variables named by this package's bindings in the primary project. It loads
 * every CpuInternalPointsBinding through a device adapter and yields one origin variable for each
 * non-empty access name: the value at position 0 and the quality at position 2 of the 2147485042
 * group. Results are produced lazily as the caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using InternalPoints.Bindings;
using Protocols.Verifiers;

namespace InternalPoints
{
    [SystemInterface("InternalPoints.VerifyOriginVariable"),
    TypeGuid("{2643be0a-0e1e-4201-bdaa-fd3b1e71851c}")]
    public class VerifyOriginVariable : BaseVerifyOriginVariable
    {
        [Obsolete("MULTI-TARGET.")]
        public override IEnumerable<OriginVariable> GetOriginVariables()
        {
            var project = AP.Deps.Engine.Projects.PrimaryProject;
            // An active application of Guid.Empty means nothing is loaded and the sequence is
            // empty.
            if (project.ActiveApplication != Guid.Empty)
            {
                var deviceAdapter = AP.Deps.DeviceAdapterFactory.Create(new Type[] { typeof(CpuInternalPointsBinding) });
                var bindings = deviceAdapter.LoadDevices(project.Handle, false, true).OfType<CpuInternalPointsBinding>();
                foreach (var binding in bindings)
                {
                    if (!string.IsNullOrEmpty(binding.AccessName))
                    {
                        yield return CreateOriginVariable(binding, binding.AccessName, 2147485042L, (short)0);
                    }

                    if (!string.IsNullOrEmpty(binding.QualityAccessName))
                    {
                        yield return CreateOriginVariable(binding, binding.QualityAccessName, 2147485042L, (short)2);
                    }
                }
            }
        }
    }
}
