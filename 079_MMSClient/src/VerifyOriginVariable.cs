/*
 * Lists MMS client variables that need an origin variable. It loads the primary project's IED
 * mapping and report bindings through a device adapter and turns each non-empty access name into
 * an origin variable. A mapping binding gives up to two entries, one for its access name and one
 * for its quality access name. A report binding gives at most one. When no active application is
 * set, the result is empty.
 */
using DeviceBinding;
using MMS.Client.IEDs.Bindings;
using Protocols.Verifiers;
using System.Collections.Generic;
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace MMS.Client
{
    /// <summary>
    /// Points out the MMS Client variables that need an origin variable association.
    /// </summary>
    [TypeGuid("{24DFFDFC-FC8F-47BF-96FC-736372C45CC3}")]
    [SystemInterface("MMS.Client.VerifyOriginVariable")]
    public class VerifyOriginVariable : BaseVerifyOriginVariable
    {
        [Obsolete("MULTI-TARGET.")]
        public override IEnumerable<OriginVariable> GetOriginVariables()
        {
            IDeviceAdapter deviceAdapter = AP.Deps.DeviceAdapterFactory.Create();
            deviceAdapter.AddDeviceBindType(typeof(MMS.Client.IEDs.Bindings.IedMappingBinding));
            deviceAdapter.AddDeviceBindType(typeof(MMS.Client.IEDs.Bindings.IedReportsBinding));

            var coProject = AP.Deps.Engine.Projects.PrimaryProject;
            // Guid.Empty means no application is active, so no devices are loaded.
            if (coProject.ActiveApplication == Guid.Empty)
            {
                return Enumerable.Empty<OriginVariable>();
            }
            
            // SelectMany is deferred, so bindings are converted into origin variables only as the
            // caller enumerates the result.
            return deviceAdapter
                .LoadDevices(coProject.Handle, false, true)
                .SelectMany(ExtractOriginVariables);
        }

        private IEnumerable<OriginVariable> ExtractOriginVariables(object deviceBinding)
        {
            var mapping = deviceBinding as IedMappingBinding;
            if (mapping != null)
            {
                return ExtractFromMapping(mapping);
            }

            var report = deviceBinding as IedReportsBinding;
            if (report != null)
            {
                return ExtractFromReport(report);
            }

            // Bindings of any other type contribute nothing.
            return Enumerable.Empty<OriginVariable>();
        }

        private IEnumerable<OriginVariable> ExtractFromMapping(IedMappingBinding mapping)
        {
            // An empty or null name yields no entry, so a mapping with neither name yields an
            // empty sequence.
            if (!string.IsNullOrEmpty(mapping.AccessName))
            {
                yield return CreateOriginVariable(mapping, mapping.AccessName, 10002L, 1);
            }

            if (!string.IsNullOrEmpty(mapping.QualityAccessName))
            {
                yield return CreateOriginVariable(mapping, mapping.QualityAccessName, 10002L, 2);
            }
        }

        private IEnumerable<OriginVariable> ExtractFromReport(IedReportsBinding report)
        {
            if (!string.IsNullOrEmpty(report.AccessName))
            {
                yield return CreateOriginVariable(report, report.AccessName, 6010002L, 1);
            }
        }
    }
}
