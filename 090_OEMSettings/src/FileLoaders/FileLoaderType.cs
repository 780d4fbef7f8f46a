namespace OEMSettings
{
	public enum FileLoaderType
	{
		Yaml,
	}
}
