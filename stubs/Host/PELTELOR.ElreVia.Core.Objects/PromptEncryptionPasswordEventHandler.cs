// Stands in for the host framework's PromptEncryptionPasswordEventHandler.
namespace PELTELOR.ElreVia.Core.Objects
{
	public delegate void PromptEncryptionPasswordEventHandler(object sender, PromptEncryptionPasswordEventArgs e);
}
