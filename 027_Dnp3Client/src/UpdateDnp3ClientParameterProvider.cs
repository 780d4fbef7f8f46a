/*
 * Reports OutstationMappingBinding as the single binding type the parameter-update infrastructure
 * should process.
 */
using System;
using System.CodeDom.Compiler;
using PELTELOR.ElreVia.Core.Components;
using Dnp3.Client.Bindings;
using Protocols.UpdateParameters;

namespace Dnp3.Client
{
    [TypeGuid("{4b384ea8-f86e-40ae-b49b-902a8a25e6c4}")]
    class UpdateDnp3ClientParameterProvider : IBindingTypeProvider
    {
        public Type[] GetBindingsForUpdate()
        {
            // Returns a new one-element array on each call.
            return new[] {
                typeof(OutstationMappingBinding),
            };
        }
    }
}
