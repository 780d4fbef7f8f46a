/*
 * Adjusts protection for each stub: IsMatch picks which stubs apply, and Override takes the
 * original ModificationOption flags and returns the ones to use.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace Protocols.PreventModification
{
    public interface IOverridePreventModification
    {
        bool IsMatch(IMetaObjectStub stub);
        ModificationOption Override(ModificationOption original);
    }
}
