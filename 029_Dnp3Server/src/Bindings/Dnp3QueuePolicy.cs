namespace Dnp3.Server.Bindings
{
    /// <summary>
    /// Queue Policy enumeration.
    /// </summary>
    public enum Dnp3QueuePolicy
    {
        /// <summary>
        /// Erased queue.
        /// </summary>
        Erase = 0,

        /// <summary>
        /// Oldest values queue.
        /// </summary>
        Oldest = 1,

        /// <summary>
        /// Most recent values queue.
        /// </summary>
        Recent = 2
    }
}
