/*
 * Contract showing an error message built from a composite format string and its arguments.
 */
namespace MMS.Client
{
    public interface IMessageError
    {
        void Show(string format, params object[] args);
    }
}
