/*
 * Marks an entry as a plain line, a session's begin or a session's end.
 */
namespace MasterLogging
{
    public enum LogType
    {
        Normal = 0,
        BeginSession = 1,
        EndSession = 2,
    }
}
