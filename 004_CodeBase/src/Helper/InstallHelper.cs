using System;
using System.IO;
using Microsoft.Win32;

namespace CodeBase.Helper
{
    /// <summary>
    /// Provides utils to assist with the <em>package installation</em> process.
    /// </summary>
    public static class InstallHelper
    {
        /// <summary>
        /// Sets the Windows DPI awareness of the given executable file to
        /// <c>DPIUNAWARE</c> by creating or updating a value in the Windows Registry under
        /// <c>HKEY_CURRENT_USER\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers</c>.
        /// On Windows 10 and later, this helps to prevent some issues with the application UI
        /// layout containing overlapping elements with high additional Windows zoom levels set.
        /// </summary>
        /// <param name="executablePath">
        /// The file path to the Windows executable file for which the DPI awareness should be set.
        /// </param>
        /// <exception cref="ArgumentException">
        /// The file path does not point to an executable file.
        /// </exception>
        public static void SetDpi(string executablePath)
        {
            // GetFullPath makes the registry value name absolute. The same exe reached by a
            // relative path then writes one value, not several.
            string fullExecutablePath = Path.GetFullPath(executablePath);
            // The comparison is ordinal and case-sensitive, so "APP.EXE" is rejected.
            if (Path.GetExtension(fullExecutablePath) != ".exe")
            {
                throw new ArgumentException(
                    $"The path '{executablePath}' is not from an executable file.",
                    nameof(executablePath)
                );
            }

            // The executable's full path is the value name and the flag string is the data.
            // Writing again overwrites any flags already stored for that exe, and the key is
            // created if absent.
            Registry.SetValue(
                @"HKEY_CURRENT_USER\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers",
                fullExecutablePath,
                "~ DPIUNAWARE",
                RegistryValueKind.String
            );

            // Mono's registry writes the value out on a timer three seconds later, and a program
            // that exits just then never ends: it is written out now.
            using (RegistryKey layers = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers"))
            {
                layers?.Flush();
            }
        }
    }
}
