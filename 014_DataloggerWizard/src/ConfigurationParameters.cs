/*
 * Holds the datalogger's configuration settings. CodeGenerator reads them by property name through
 * reflection, so renaming a property breaks its template entry.
 */
namespace DataloggerWizard
{
	public class ConfigurationParameters
	{
		public string FileName { get; set; }

		public string StorageMode { get; set; }

		public string FileRecords { get; set; }

		public string NumberOfFiles { get; set; }

		public string LogMode { get; set; }

		public bool Circular { get; set; }

		public string TriggerBefore { get; set; }

		public string TriggerAfter { get; set; }

		public string Trigger { get; set; }

		public string RecInterval { get; set; }

		public bool CommaDelimiter { get; set; }

		public string ENABLE { get; set; }
	}
}
