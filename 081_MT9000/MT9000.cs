using System;
using MasterTool;

namespace MT9000
{
    /// <summary>
    /// The program's start for the product code MT9000: it sets the MT9000 splash screen and
    /// hands the command line to the MasterTool start.
    /// </summary>
    internal static class Launcher
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Program.SetUserInterface(Evsatro.Resources.Icons.MasterToolIECXE, new SplashFactory());
            Program.Main("MT9000", args);
        }

        private class SplashFactory : ISplashFactory
        {
            public ISplash CreateSplash()
            {
                return new SplashForm();
            }
        }
    }
}
