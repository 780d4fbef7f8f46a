using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The interface to access the message attribuites
	/// </summary>
	[ReleasedInterface]
	public interface IScriptMessage
	{
		/// <summary>
		/// Project, if available
		/// </summary>
		IExtendedObject<IScriptProject> project { get; }

		/// <summary>
		/// Corresponding object
		/// </summary>
		IExtendedObject<IScriptObject> @object { get; }

		/// <summary>
		/// Position in text file
		/// </summary>
		long position { get; }

		/// <summary>
		/// Position given as Text
		/// </summary>
		string position_text { get; }

		/// <summary>
		/// Sort criteria
		/// </summary>
		short position_offset { get; }

		/// <summary>
		/// Marked length in text file
		/// </summary>
		short length { get; }

		/// <summary>
		/// The message text
		/// </summary>
		string text { get; }

		/// <summary>
		/// Severity
		/// </summary>
		Core.Messages.Severity severity { get; }

		/// <summary>
		/// Font color
		/// </summary>
		Color FontColor { get; }

		/// <summary>
		/// Is a details handler available
		/// </summary>
		bool has_details_handler { get; }

		/// <summary>
		/// Try to call the details handler
		/// </summary>
		void call_details_handler();

		/// <summary>
		/// Returns the icon with respect to the severity
		/// </summary>
		Icon icon { get; }

		/// <summary>
		/// Each message may have a number. In this case this property tells the number, otherwise it interprets to python 'None'.
		/// </summary>
		uint? number { get; }

		/// <summary>
		/// Optional prefix.
		/// </summary>
		string prefix { get; }
	}
}
