/*
 * Chooses the UI culture at startup. When a fixed culture other than pt-BR or en is configured, it
 * falls back to a culture id stored in a text file in the common application folder.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Globalization;
using System.IO;

namespace CodeBase
{
  public static class CultureInfoHelper
  {
    private static string programDefaultCultureInfoPath = Path.Combine(ProductDef.CommonApplicationFolder, "DefaultStartupCulture.txt");

    public static CultureInfo GetCurrentUICulture(bool sameStartupCultureAsOS, CultureInfo specificStartupCulture)
    {
      if (!sameStartupCultureAsOS)
      {
        CultureInfo cultureEnBr = CultureInfo.GetCultureInfo("pt-BR");
        CultureInfo cultureEnUs = CultureInfo.GetCultureInfo("en");
        CultureInfo cultureUsedByRT = specificStartupCulture;
        if (cultureUsedByRT.Name != cultureEnBr.Name && cultureUsedByRT.Name != cultureEnUs.Name)
        {
          if (File.Exists(programDefaultCultureInfoPath))
          {
            string[] startupCultureLines = File.ReadAllLines(programDefaultCultureInfoPath);
            // Only the first line is read. The one id checked below becomes a new culture, while
            // any other number, a non-numeric line or an empty file gives en; if the file is
            // missing, the configured culture is kept.
            if ( startupCultureLines.Length > 0 && int.TryParse(startupCultureLines[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int cultureId) )
            {
              if ( cultureId == 22 )
                return new CultureInfo(cultureId);

              return cultureEnUs;
            }

            return cultureEnUs;
          }
        }
      }

      return specificStartupCulture;
    }

    /// <summary>
    /// Gets the current UI Culture info.
    /// The same between Engineering and Runtime.
    /// </summary>
    public static CultureInfo GetCurrentUICulture()
    {
      ComponentManager mgr = ComponentManager.Singleton;
      // Without a component manager, or when following the operating system, the thread's current
      // UI culture is used.
      if (mgr == null || mgr.SameStartupCultureAsOS)
        return CultureInfo.CurrentUICulture;

      return ComponentManager.Singleton.SpecificStartupCulture;
    }
  }
}
