// Stands in for the host framework's IVariableInputAssistantItem: an input assistant item that stands for a variable.
namespace PELTELOR.ElreVia.InputAssistant
{
	public interface IVariableInputAssistantItem : IInputAssistantItem
	{
		PELTELOR.ElreVia.Core.LanguageModel.IVariable Variable { get; }
	}
}
