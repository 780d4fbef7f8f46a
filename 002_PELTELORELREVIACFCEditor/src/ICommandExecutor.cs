using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Interface for objects which can execute actions depending on a context.
    /// </summary>
    /// <typeparam name="T">The type of the context.</typeparam>
    /// <remarks>Type T needs to be visible from within the Commands folder.</remarks>
    internal interface ICommandExecutor<T>
    {        
        /// <summary>
        /// Checks if the executor can perform actions for the given context.
        /// </summary>
        /// <param name="data">The context to check against.</param>
        /// <returns><see langword="true"/> if actions can be performed, <see langword="false"/> otherwise;</returns>
        bool Can(T data);
        /// <summary>
        /// Checks if the the current state of the executor is the result for the given context.
        /// </summary>
        /// <param name="data">The context to check against.</param>
        /// <returns><see langword="true"/> if the the current state of the executor is the result for the given context, <see langword="false"/> otherwise.</returns>
        /// <remarks><para>This usually denotes if a state for a menu option is checked/unchecked or set/unset.</para>
        /// <para>Should only be implemented for such actions which can toggle their result.</para></remarks>
        bool Is(T data);
        /// <summary>
        /// Checks if the actions of the executor can only performed when in offline mode.
        /// </summary>
        /// <value><see langword="true"/> if the actions can only performed when in offline mode, <see langword="false"/> otherwise.</value>
        /// <remarks>Return <see langword="true"/> if actions delegate their changes to an object implementing <see cref="IUndoableAction"/>.</remarks>
        bool OfflineOnly { get; }
        /// <summary>
        /// Performs the actual executor action on the given implementation object within an undoable context.
        /// </summary>
        /// <param name="data">The context to use for performing the actions.</param>
        /// <param name="action">The action which performs the actual changes.</param>
        void Do(T data, System.Action<IUndoableAction> action);
    }

    /// <summary>
    /// Base interface for undoable command executors
    /// </summary>
    public interface ICommandExecutor
    {
        /// <summary>
        /// Checks if the executor can perform actions for the given context.
        /// </summary>
        /// <returns><see langword="true"/> if actions can be performed, <see langword="false"/> otherwise;</returns>
        bool Can();
        /// <summary>
        /// Checks if the the current state of the executor is the result for the given context.
        /// </summary>
        /// <returns><see langword="true"/> if the the current state of the executor is the result for the given context, <see langword="false"/> otherwise.</returns>
        /// <remarks>This usually denotes if a state for a menu option is checked/unchecked or set/unset.</remarks>
        bool Is();
        /// <summary>
        /// Checks if the actions of the executor can only performed when in offline mode.
        /// </summary>
        /// <value><see langword="true"/> if the actions can only performed when in offline mode, <see langword="false"/> otherwise.</value>
        /// <remarks>Return <see langword="true"/> if actions delegate their changes to an object implementing <see cref="IUndoableAction"/>.</remarks>
        bool OfflineOnly { get; }
        /// <summary>
        /// Performs the actual executor action on the given implementation object within an undoable context.
        /// </summary>
        /// <param name="action">The action which performs the actual changes.</param>
        void Do(System.Action<IUndoableAction> action);
    }
}
