using System;
using PELTELOR.ElreVia.Core.Objects;

namespace Protocols.PreventModification
{
    /// <summary>
    /// Projects that carry this property crash when opened in ELREVIA.
    /// </summary>
    [Obsolete("Don't use this property. The project with this property crash when open on ELREVIA.")]
    public interface IPreventModificationProperty : IObjectProperty
    {
        ModificationOption ModificationOption { get; }
    }
}
