/*
 * Has the same members as IOverridePreventModification; it is marked obsolete and kept only so
 * that old projects can still be opened.
 */
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace Protocols.PreventModification
{
    [Obsolete("Legacy code. It was kept only to allow opening of old projects.")]
    public interface IOverridePreventModificationProperty
    {
        bool IsMatch(IMetaObjectStub stub);
        ModificationOption Override(ModificationOption original);
    }
}
