// Stands in for the host framework's ISingleLineIECTextEditor8.
using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// HostSingleLineIECTextEditor passes the colours to its text box.
	/// </summary>
	public interface ISingleLineIECTextEditor8 : ISingleLineIECTextEditor3
	{
		System.Drawing.Color BackColor { get; set; }

		System.Drawing.Color ForeColor { get; set; }

		bool ConsiderIntelliSenseOptions { get; set; }

		Guid InputAssistantGuid { get; set; }

		void InvokeAfterUserInput(char c);
	}
}
