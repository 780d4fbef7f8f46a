/*
 * Reports ClientConnectedMappingBinding as the only binding type whose parameters need updating,
 * and returns a new one-element array on every call.
 */
using PELTELOR.ElreVia.Core.Components;
using Dnp3.Server.Bindings;
using Protocols.UpdateParameters;
using System;

namespace Dnp3.Server
{
    [TypeGuid("{c541bab0-4665-4aa2-a442-8fca2e9c4ab2}")]
    internal class UpdateDnp3ServerParameterProvider : IBindingTypeProvider
    {

        #region Public Methods

        public Type[] GetBindingsForUpdate()
        {
            return new[] { typeof(ClientConnectedMappingBinding) };
        }
        #endregion
    }
}
