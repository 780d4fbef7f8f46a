namespace Evsatro.DiagramEditor.Verifications
{
	using CdsObjectsHelper.Objects;

	/// <summary>
	/// Tells whether the OEM's Profinet interval rules are verified for the project the finder
	/// reaches.
	/// </summary>
	public interface ISupportsOemProfinetIntervalRules
	{
		bool Execute(IFinder finder);
	}
}
