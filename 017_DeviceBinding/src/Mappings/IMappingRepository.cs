/*
 * Gives the device binding types and, for a given binding type, the reflected fields that belong
 * to it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using PELTELOR.ElreVia.Core.LanguageModel;
using DeviceBinding;

namespace DeviceBinding.Mappings
{
    public interface IMappingRepository
    {
        ICollection<Type> GetDeviceBindingTypes();

        IList<FieldInfo> GetFields(Type deviceBindingType);
    }
}
