/*
 * Contract for registering listeners and starting or stopping the logger that feeds them entries.
 */
using System.Diagnostics.CodeAnalysis;

namespace MasterLogging
{
    public interface ILogger
    {
        void AddListener(ILogListener listener);

        void Start();

        [SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", Justification = "'Stop' is not C# keyword.")]
        void Stop();
    }
}
