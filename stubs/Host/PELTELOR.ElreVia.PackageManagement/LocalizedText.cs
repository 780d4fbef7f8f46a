// Stands in for the host framework's localized text of a package: the manifest's text in every culture.
namespace PELTELOR.ElreVia.PackageManagement
{
	public class LocalizedText
	{
		public LocalizedText(string stText)
		{
			LocalizedString = stText ?? string.Empty;
		}

		public string LocalizedString { get; }

		public override string ToString() => LocalizedString;
	}
}
