using System.Resources;

namespace IpmCli2
{
    /// <summary>
    /// The program's text files (Files.resx).
    /// </summary>
    internal static class Files
    {
        static readonly ResourceManager _resourceManager = new ResourceManager("IpmCli2.Files", typeof(Files).Assembly);

        public static string HelpContent => _resourceManager.GetString("HelpContent");
    }
}
