/*
 * Prints the help text; because the parser is null, any supplied option fails with
 * TooManyOptionsException.
 */
namespace IpmCli2.Commands
{
    [CommandNames("help", "/?")]
    public class HelpCommand : ICommand
    {
        public int Execute(CommandLine commandLine)
        {
            CommandFactory.ProcessCommandOptions<object>(commandLine, null);
            CommandFactory.PrintHelp();
            return ExitCode.Success;
        }
    }
}
