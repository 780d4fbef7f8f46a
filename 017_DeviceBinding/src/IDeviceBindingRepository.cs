/*
 * Exposes two lists of binding types: every device binding type, and the binding types that can be
 * verified.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Mappings;
using DeviceBinding;

namespace DeviceBinding
{
    public interface IDeviceBindingRepository
    {
        IList<Type> DeviceBindingTypes { get; }
        IList<Type> VerifiableDeviceBindingTypes { get; }
    }
}
