using System;

namespace MasterTool
{
  using PELTELOR.ElreVia.Utilities;

  /// <summary>
  /// Static class to check commandline parameters
  /// </summary>
  public static class ProductCommandLine
  {
    /// <summary>
    /// The property initializer below reads Value while the type is initialized, so the command
    /// line is built once and shared. Each option getter queries that same instance again on every
    /// call.
    /// </summary>
    private static readonly Lazy<CommandLine> LazyCommandLine = new Lazy<CommandLine>();

    /// <summary>
    /// Gets the CommandLine <see cref="CommandLine"/>
    /// </summary>
    public static CommandLine CommmandLine { get; } = LazyCommandLine.Value;

    /// <summary>
    /// Gets the value of the option for current culture
    /// </summary>
    public static string OptionCulture => CommmandLine.GetOptionValue("culture");

    /// <summary>
    /// Gets the value of the option for current ProfileName
    /// </summary>
    public static string OptionProfileName => CommmandLine.GetOptionValue("profile");

    /// <summary>
    /// Gets the value of the option for current FileName
    /// </summary>
    public static string OptionFilePath => CommmandLine.GetOptionValue("file");

    /// <summary>
    /// Gets the Existens of an Option for UI
    /// </summary>
    public static bool ContainsSwitchNoUI => CommmandLine.ContainsSwitch("noUI");

  }
}
