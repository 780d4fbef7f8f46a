/*
 * Declares a contract supplying one read-only behavioral hooks instance.
 */
namespace UIFactory
{
    using Evsatro.DiagramEditor;

    interface IDependencies
    {
        IBehavioralHooks BehavioralHooks { get; }
    }
}
