using System;
using System.Globalization;
using System.Linq;
using Microsoft.Win32;

namespace Key
{
  /// <summary>
  /// regproducts.exe: stores the license that LicenseKey.SaveToRegistry hands it, or clears it, under
  /// the key LicenseKey.FromRegistry reads. It checks no key; the check stays in LicenseKey.
  /// </summary>
  internal static class RegProducts
  {
    /// <param name="args">command=/save or /clear, vendor=, product=, company=, serial=, key=</param>
    /// <returns>0 when done, 1 for an unknown command.</returns>
    private static int Main(string[] args)
    {
      var values = args.Select(arg => arg.Split(new[] { '=' }, 2)).ToDictionary(pair => pair[0], pair => pair.Length > 1 ? pair[1] : string.Empty);
      string keyPath = String.Format(CultureInfo.InvariantCulture, "Software\\{0}\\{1}\\License", values["vendor"], values["product"]);

      switch (values["command"]) {
        case "/save":
          using (RegistryKey reg = Registry.LocalMachine.CreateSubKey(keyPath)) {
            reg.SetValue("CompanyName", values["company"]);
            reg.SetValue("SerialNumber", values["serial"]);
            reg.SetValue("SoftwareKey", values["key"]);
          }
          return 0;

        case "/clear":
          Registry.LocalMachine.DeleteSubKeyTree(keyPath, false);
          return 0;
      }

      return 1;
    }
  }
}
