/*
 * Holds a shared logical type number and an object command category GUID.
 */
namespace SafetySupport
{
    using System;

    internal static class Constants
    {
        public const int ExchangeLogicalType = 152;

        public static readonly Guid ObjectCommandCategoryGuid = new Guid("{02abb186-7154-49dd-9b61-6357ac0d60ee}");
    }
}
