using System;
using System.Linq;
using IpmCli2.Commands;

namespace IpmCli2
{
    /// <summary>
    /// The start: the first argument names the command, the others are its options; the exit code
    /// is the command's result, see ExitCode.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            try
            {
                if (args.Length == 0)
                {
                    CommandFactory.PrintHelp();
                    return ExitCode.WrongCommandLineArgumentsError;
                }

                return CommandFactory.Create(args[0]).Execute(new CommandLine(args.Skip(1)));
            }
            catch (WrongCommandLineArgumentsException e)
            {
                Console.Error.WriteLine(e.Message);
                return ExitCode.WrongCommandLineArgumentsError;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return ExitCode.UnexpectedError;
            }
        }
    }
}
