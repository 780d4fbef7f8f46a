/*
 * Reads one YAML file and returns its settings as flattened key/value pairs.
 */
namespace OEMSettings.FileLoaders.Yaml
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using YamlDotNet.RepresentationModel;

	internal class YamlFileLoader : IFileLoader
	{
		public IEnumerable<(string key, object? value)> LoadSettingsFromFile(string filePath)
		{
			var fullPath = FileLoaderHelper.GetFullPath(filePath);
			using var input = new StreamReader(fullPath);
			var yaml = new YamlStream();
			yaml.Load(input);
			var visitor = new YamlSettingsVisitor();
			// Only errors raised by the settings visitor are wrapped with the file path; errors
			// from opening the file or from Load propagate as thrown.
			try
			{
				yaml.Accept(visitor);
			}
			catch (YamlVisitorException ex)
			{
				throw new InvalidOperationException($"Error on parse file: {fullPath}", ex);
			}

			return visitor.CreateSettings();
		}
	}
}
