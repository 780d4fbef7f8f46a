// Stands in for the host framework's SignatureChangedEventHandler.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public delegate void SignatureChangedEventHandler(object sender, SignatureChangedEventArgs e);
}
