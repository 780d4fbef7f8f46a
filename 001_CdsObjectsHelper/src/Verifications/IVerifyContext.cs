using CdsObjectsHelper.Messages;
using CdsObjectsHelper.Objects;

namespace CdsObjectsHelper.Verifications
{
    /// <summary>
    /// What every verifier of one compile pass is handed: where to look and where to report.
    /// </summary>
    public interface IVerifyContext
    {
        IFinder Finder { get; }
        IMessager Messager { get; }
    }
}
