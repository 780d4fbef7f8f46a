/*
 * Supplies a new one-element array with the client-connected mapping binding as the binding type
 * to use for parameter updates.
 */
#region using

using System;
using PELTELOR.ElreVia.Core.Components;
using Protocols.UpdateParameters;

#endregion

namespace Iec104.Server
{
	[TypeGuid("{1d2d9089-7cad-44b7-acd2-e5b8bb931453}")]
	internal class UpdateIECServerParameterProvider : IBindingTypeProvider
	{
		public Type[] GetBindingsForUpdate()
		{
			return new Type[1]
       {
        typeof (Iec104.Server.Bindings.ClientConnectedMappingBinding)
       };
		}
	}
}
