/*
 * Keeps device binding types: Add takes one type at a time, and GetTypes returns them as a
 * sequence.
 */
using System;

namespace Protocols
{
    public interface IStoreListenDeviceBinding
    {

        void Add(Type deviceBindingType);

        System.Collections.Generic.IEnumerable<Type> GetTypes();
   }
}
