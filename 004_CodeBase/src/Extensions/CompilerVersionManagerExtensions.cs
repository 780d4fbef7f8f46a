using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace CodeBase.Extensions
{
  /// <summary>
  /// Extensions for interface <see cref="ICompilerVersionManager"/>.
  /// </summary>
  public static class CompilerVersionManagerExtensions
  {
    /// <summary>
    /// Checks if given version is earlier or at the same time as required version of CompilerVersionManager.
    /// </summary>
    public static bool CompilerVersionGreaterEq(this ICompilerVersionManager compilerVersionMgr, string version)
    {
      // A string that Version.TryParse rejects, such as null, empty or "1", yields false instead
      // of throwing.
      return Version.TryParse(version, out Version parsedVersion)
        && CompilerVersionGreaterEq(compilerVersionMgr, parsedVersion);
    }

    /// <summary>
    /// Checks if given version is earlier or at the same time as required version of CompilerVersionManager.
    /// </summary>
    public static bool CompilerVersionGreaterEq(this ICompilerVersionManager compilerVersionMgr, Version version)
    {
      // Only managers that also implement ICompilerVersionManager6 can answer; any other manager
      // makes the check return false.
      ICompilerVersionManager6 compilerVersionMgr6 = compilerVersionMgr as ICompilerVersionManager6;

      if (version == null || compilerVersionMgr6 == null)
        return false;

      // A component left out of the version string is -1 and is treated as 0, so "3.5" is compared
      // as 3.5.0.0.
      return compilerVersionMgr6.CompilerVersionGreaterEq
      ((ushort)version.Major,
        (ushort)version.Minor,
        (ushort)Math.Max(0, version.Build),
        (ushort)Math.Max(0, version.Revision));
    }
  }
}
