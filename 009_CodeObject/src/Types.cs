/*
 * Holds shared stub predicates, try-pattern value getters and the flags that steer ancestor walks.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeObject {
    public delegate bool MatchStub(IMetaObjectStub stub);
    public delegate bool TryGetDeviceObjectValue<TValue>(DeviceObjectCacheInfo info, out TValue value);
    public delegate bool TryGetDeviceDescriptionValue<TValue>(IDeviceDescription devDesc, out TValue value);

    [Flags]
    public enum ParentOptions : int {
        None = 0,
        IncludeStart = 1,
        UsePlc = 2,
        /// <summary>
        /// CurrentOnly (1) and BeforeOnly (2) are aliases, so they compare and combine exactly like
        /// IncludeStart and UsePlc. IncludeStart|UsePlc is 3.
        /// </summary>
        CurrentOnly = IncludeStart,
        BeforeOnly = UsePlc,
    }
}
