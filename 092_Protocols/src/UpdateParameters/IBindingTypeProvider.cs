/*
 * Returns the binding types to update, as an array.
 */
using System;

namespace Protocols.UpdateParameters
{
    public interface IBindingTypeProvider
    {
        Type[] GetBindingsForUpdate();
    }
}
