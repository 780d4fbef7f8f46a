namespace Evsatro.WHSB
{
    /// <summary>
    /// Gathers the changes made to the project's objects during a long operation and saves them at its end (a system instance).
    /// </summary>
    public interface IObjectsModifyingManager
    {
        /// <summary>
        /// Starts gathering.
        /// </summary>
        void ActiveManager();

        /// <summary>
        /// Saves the objects gathered and stops gathering.
        /// </summary>
        void SaveAllObjectsInCache();
    }
}
