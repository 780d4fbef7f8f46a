/*
 * Named integer status codes, with Success as an alias of Ok at zero and operation failures spaced
 * in tens.
 */
using IpmCli2.Commands;

namespace IpmCli2
{
    public static class ExitCode
    {
        public const int Ok = 0;
        public const int Success = Ok;
        public const int WrongCommandLineArgumentsError = 1;
        public const int UnexpectedError = 2;
        public const int InstallPluginFail = 10;
        public const int UpdatePluginFail = 20;
        public const int ImportDeviceFail = 30;
    }
}
