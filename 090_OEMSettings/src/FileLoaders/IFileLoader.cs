namespace OEMSettings
{
	using System.Collections.Generic;

	public interface IFileLoader
	{
		IEnumerable<(string key, object? value)> LoadSettingsFromFile(string filePath);
	}
}
