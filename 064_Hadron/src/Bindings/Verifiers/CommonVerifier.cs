/*
 * Finds a field by name on a type, whether static or instance, public or not, walking up the base
 * types until one declares it. If no type in the chain has the field, it throws
 * IncorrectFieldNameException with the field name.
 */
using System;
using System.Reflection;
using System.Globalization;
using CodeBase.Mappings;
using Hadron;

namespace Hadron.Bindings.Verifiers
{
    public static class CommonVerifier
    {
        public static FieldInfo GetFieldInfo(Type type, string field)
        {
            var fields = type.GetField(field, BindingFlags.Static | BindingFlags.Instance
                                   | BindingFlags.NonPublic | BindingFlags.Public);
            
            if (fields != null) return fields;
            
            // The recursion ends at a type with no base type, after which the exception below is
            // thrown.
            if (type.BaseType != null)
                return GetFieldInfo(type.BaseType, field);

            throw new IncorrectFieldNameException(string.Format(CultureInfo.InvariantCulture, "The field {0} does not exists in the device binding.", field));
        }
    }
}
