/*
 * Keeps one fixed identifier as a string constant and as a Guid parsed once from it.
 */
using System;

namespace SafetySupport.Guids
{
    public static class ObjectGuids
    {
        public const string ObjectsImportedManagerGuidText = "{51020c01-7bd0-46da-81c0-e2499beab197}";
        public static Guid ObjectsImportedManagerGuid { get; } = new Guid(ObjectsImportedManagerGuidText);
    }
}
