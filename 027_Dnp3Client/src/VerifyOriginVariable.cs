/*
 * Iterator that yields origin variables for outstation mapping bindings in the primary project.
 * Because it uses yield, nothing runs until the caller enumerates it.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using Dnp3.Client.Bindings;
using Protocols.Verifiers;
using PELTELOR.ElreVia.Core.Components;
using DeviceBinding;

namespace Dnp3.Client
{
    [TypeGuid("{9D020552-B6C6-4cd7-A62F-A5B6E7774474}")]
    [SystemInterface("Dnp3.Client.VerifyOriginVariable")]
    public class VerifyOriginVariable : BaseVerifyOriginVariable
    {
        [Obsolete("MULTI-TARGET.")]
        public override IEnumerable<OriginVariable> GetOriginVariables()
        {
            // The adapter is told to load both mapping and custom request bindings, but only
            // mapping bindings produce results below.
            IDeviceAdapter deviceAdapter = AP.Deps.DeviceAdapterFactory.Create();
            deviceAdapter.AddDeviceBindType(typeof(OutstationMappingBinding));
            deviceAdapter.AddDeviceBindType(typeof(OutstationCustomRequestBinding));

            var project = AP.Deps.Engine.Projects.PrimaryProject;
            // With no active application, the sequence is empty, although the adapter has already
            // been created and configured.
            if (project.ActiveApplication == Guid.Empty) { yield break; }
            int projectHandle = project.Handle;

            var devices = deviceAdapter.LoadDevices(projectHandle, false, true);
            foreach (var binding in devices)
            {
                // Custom request bindings are loaded but skipped by this type test.
                if (binding is OutstationMappingBinding mappingBinding)
                {
                    if(!string.IsNullOrEmpty(mappingBinding.AccessName))
                    {
                        // The trailing argument separates the two kinds of entry: 0 for AccessName
                        // here and 1 for QualityAccessName below.
                        yield return CreateOriginVariable(mappingBinding, mappingBinding.AccessName, 10002L, (short)0);
                    }
                    
                    // Checked independently, so a binding with both names yields two entries, and
                    // one with neither yields nothing.
                    if(!string.IsNullOrEmpty(mappingBinding.QualityAccessName))
                    {
                        yield return CreateOriginVariable(mappingBinding, mappingBinding.QualityAccessName, 10002L, (short)1);
                    }
                }
            }
        }
    }
}
