/*
 * Signals invalid command-line arguments with a message only; TooManyOptionsException derives from
 * it.
 */
using System;

namespace IpmCli2.Commands
{
    public class WrongCommandLineArgumentsException : ApplicationException
    {
        public WrongCommandLineArgumentsException(string message) : base(message)
        {
        }
    }
}
