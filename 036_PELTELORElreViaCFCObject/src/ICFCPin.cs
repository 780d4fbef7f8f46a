using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>
    /// Definiert die Schnittstelle eines Anschlusses des CFC-Editors.
    /// </summary>
    [ReleasedInterface]
    public interface ICFCPin : ICFCItem
    {
        /// <summary>
        /// Direction is fixed once created; only negation and set/reset can change.
        /// </summary>
        PinDirection Direction { get; }
        bool Negated { get; set; }

        /// <summary>
        /// Check HasSetReset before setting SetReset; pins without it do not offer that option.
        /// </summary>
        bool HasSetReset { get; }
        SetReset SetReset { get; set; }
    }

    /// <summary>
    /// Definiert die Schnittstelle eines Anschlusses des CFC-Editors.
    /// </summary>
    [ReleasedInterface]
    public interface ICFCPin2 : ICFCPin
    {
        /// <summary>
        /// Adds the reference form of set/reset, the same type the language model builder takes for
        /// assignments.
        /// </summary>
        SetResetRef SetResetRef { get; set; }
    }
}
