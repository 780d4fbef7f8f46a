/*
 * Declares the single method a command implements: it takes the parsed command line and returns an
 * integer status.
 */
namespace IpmCli2.Commands
{
    public interface ICommand
    {
        int Execute(CommandLine commandLine);
    }
}
